/*
 * Keeps one loaded instance per dialog name and shows, hides or closes dialogs by that name.
 * CreateDialog loads a prefab from Resources, parents it and stores it inactive under its name.
 * ShowDialog and HideDialog then look the object up and call the Dialog component on it.
 * CloseAllDialogs and IsDialogShowing walk only the names in gameDialogs, so each of those must
 * have been created first or the dictionary lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Conf;
using System;

public class DialogManager : MonoBehaviour
{
	private static DialogManager instance;

	string[] gameDialogs = new string[] {"GameSettingDlg",
		"ShopDlg",
		"GameWinDlg",
		"MainSettingDlg",
		"PrizeDlg",
		"HowToPlayDlg",
		"HowToPlayExtraDlg",
		"ContactUsDlg", "QuitDlg", "RateDlg", "FriendListDlg", "InboxDlg", "RecoverDlg", "ForceRecoverDlg", "LogoutWarningDlg", "LoginNoticeDlg", "DailySpinDlg",
		"MoreComingDlg", "RewardVideoCoinDlg", "RewardVideoDlg", "InviteFriendsDlg", "SuperSaleDlg","UpdateDlg","HavingFunDlg",
		"InfoDlg", "AchievementDlg", "DailyWinDlg", "WelcomeBackDlg", "RewardUpdateDlg", "DailyCompleteDlg", "RateRewardDlg", "DailyChallengeUnlockedDlg",
		"FacebookLoginDlg"};

	public Dictionary<string, GameObject> dialogInstances = new Dictionary<string, GameObject>();

	public string[] GameDialogs { get { return gameDialogs; } }


	public static DialogManager Instance { get { return instance; } }

	public void Awake()
	{
		Debug.Log("Dialog manager awake");
		instance = this;

		// This needs a scene object named UI. The manager is moved under it and its scale and
		// position are reset.
		gameObject.transform.SetParent(GameObject.Find("UI").transform);
		gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
	}

	public void UpdateCamera()
	{
		GetComponent<Canvas>().worldCamera = Camera.main;
		GetComponent<Canvas>().sortingLayerName = "UI";
		GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
		GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
	}

	public void CreateDialog(GameObject root, string name)
	{
		GameObject dialog = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Dialogs/" + name));

		dialog.transform.SetParent(root.transform);
		dialog.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		// The z offset scales with the screen's width-to-height ratio: at 1080x1920 it is
		// -17066.666 × 0.5625 ≈ -9600.
		dialog.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, -17066.666f * ((float)Screen.width / Screen.height));

		// Dictionary.Add throws on a name that is already stored, so each dialog can be created
		// only once.
		dialogInstances.Add(name, dialog);


		dialog.SetActive(false);
	}

	public void ShowDialog(string name)
	{
		Debug.Log("show dialog " + name);
		// These four names share one component type, TutorialDlg. Every other dialog's component
		// type must be named like the dialog itself, or GetComponent finds nothing and the Show
		// call throws.
		if (name == "HowToPlayTutorialDlg1" ||
			name == "HowToPlayTutorialDlg2" ||
			name == "HintShuffleTutorialDlg" ||
			name == "CoinWordTutorialDlg"
		   )
		{
			(dialogInstances[name].GetComponent("TutorialDlg") as Dialog).Show();
		}
		else
		{
			(dialogInstances[name].GetComponent(name) as Dialog).Show();
		}
	}

	public void HideDialog(string name)
	{
		(dialogInstances[name].GetComponent(name) as Dialog).Hide();
	}

	public void CloseAllDialogs()
	{
		foreach (string dialog in GameDialogs)
		{
			if (dialogInstances[dialog].activeSelf)
			{
				Debug.Log("hide dialog " + dialog);
				dialogInstances[dialog].SendMessage("Hide");
			}
		}
	}

	//true if any of dialogs are visible
	public bool IsDialogShowing()
	{
		foreach (string dialog in GameDialogs)
		{
			if (dialogInstances[dialog].activeSelf)
			{
				return true;
			}
		}

		return false;
	}
}
