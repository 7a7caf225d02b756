/*
 * Shared helpers reached through a singleton made on first use of Instance and kept across scene
 * loads, so coroutines started here keep running when a screen that asked for them goes away. The
 * helpers set up a canvas's camera, reset the daily and monthly player data at login, fade and
 * load pictures over several frames, pick the coin image of the screen now shown, rebuild the
 * daily spin dialog, and open a feedback mail.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// Shared helpers of the game's screens; lives on its own object, kept across scenes.
/// </summary>
public class Functions : MonoBehaviour
{
	const string SupportMail = "support@elbelor.com";

	private static Functions instance;
	public static Functions Instance
	{
		get
		{
			// Nothing is made while an instance exists; the first call creates the object, which
			// then lives for the rest of the run.
			if (instance == null)
			{
				GameObject go = new GameObject("Functions");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Functions>();
			}
			return instance;
		}
	}

	public void UpdateCamera(GameObject obj, string sortingLayer, int order)
	{
		Canvas canvas = obj.GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;
		canvas.sortingLayerName = sortingLayer;
		canvas.sortingOrder = order;
	}

	/// <summary>
	/// On the first login of a new day the daily flags are reset, and in a new month the monthly
	/// progress is cleared. A clock set back records nothing, so the login date stays ahead.
	/// </summary>
	public void CheckLoginTime()
	{
		UserDataStruct data = UserData.Instance.GetService();
		DateTime today = DateTime.Today;
		// LastLoginTime holds the ticks of a day's midnight, so a second login on the same day
		// compares equal and resets nothing, while any later day compares greater.
		if (today.Ticks < data.LastLoginTime)
		{
			return;
		}
		if (today.Ticks > data.LastLoginTime)
		{
			data.Spinned = false;
			data.IfPlayedDailyToday = false;
			data.IfDailyCompleted = false;
			data.RewardVideoWatchCount = 0;
			data.ButterflyNum = 0;
			data.DailyHasSavedProgress = false;
		}
		// Month and year are both checked, so the same month a year later still clears the
		// progress.
		if (today.Month != data.LastLoginMonth || today.Year != data.LastLoginYear)
		{
			data.MonthlyProgress.Clear();
		}
		data.LastLoginTime = today.Ticks;
		data.LastLoginMonth = today.Month;
		data.LastLoginYear = today.Year;
	}

	public void FadeOut(GameObject obj, float time, float delay, bool destroy)
	{
		StartCoroutine(Fade(obj, time, delay, destroy));
	}

	IEnumerator Fade(GameObject obj, float time, float delay, bool destroy)
	{
		yield return new WaitForSeconds(delay);
		Image[] images = obj.GetComponentsInChildren<Image>();
		Text[] texts = obj.GetComponentsInChildren<Text>();
		// Alpha falls linearly from 1: with time 2, at t = 0.5 it is 0.75. The images and texts
		// are gathered once, after the delay, so children added later are not faded.
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			// Stops early if the object was destroyed during the fade.
			if (!obj)
			{
				yield break;
			}
			float alpha = 1f - t / time;
			foreach (Image image in images)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
			}
			foreach (Text text in texts)
			{
				text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
			}
			yield return null;
		}
		if (obj && destroy)
		{
			Destroy(obj);
		}
	}

	public void GetCalenderTextUpdate(Text month, Text day)
	{
		// The invariant culture keeps the month abbreviation in English whatever the phone's
		// language.
		month.text = DateTime.Today.ToString("MMM", CultureInfo.InvariantCulture).ToUpperInvariant();
		day.text = DateTime.Today.Day.ToString();
	}

	/// <summary>
	/// The coin image of the screen now shown, where reward coins fly to.
	/// </summary>
	public GameObject GetCurrentCoinImage()
	{
		// The game screen is checked before the daily screen; the main menu's coin is the fallback
		// when neither is active.
		if (GameSceneUIManager.Instance.gameObject.activeInHierarchy)
		{
			return GameSceneUIManager.Instance.topCoinImg;
		}
		if (DailySceneUIManager.Instance.gameObject.activeInHierarchy)
		{
			return DailySceneUIManager.Instance.coinImg.gameObject;
		}
		return MainSceneUIManager.Instance.coinImage.gameObject;
	}

	public void GetPictureFromUrl(Image image, string url)
	{
		StartCoroutine(LoadPicture(image, url));
	}

	IEnumerator LoadPicture(Image image, string url)
	{
		using UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.Send();
		// The image may be destroyed while the download runs; then nothing is assigned.
		if (!image || !string.IsNullOrEmpty(www.error))
		{
			yield break;
		}
		// LoadImage resizes the 2x2 texture to the downloaded picture's size, and the sprite's
		// pivot is its centre.
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(www.downloadHandler.data);
		image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public void LoopRotate(GameObject obj, float secondsPerTurn)
	{
		Hashtable args = new Hashtable();
		// With RotateBy, -1 is one full turn in the negative z direction per secondsPerTurn,
		// repeated without end.
		args.Add("z", -1);
		args.Add("time", secondsPerTurn);
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("loopType", "loop");
		iTween.RotateBy(obj, args);
	}

	/// <summary>
	/// Replaces the daily spin dialog with a fresh copy, so the next spin starts from the prefab.
	/// </summary>
	public void RecreateDailySpinDlg()
	{
		// The dialog must already exist here, since the dictionary indexer needs the key.
		GameObject old = DialogManager.Instance.dialogInstances["DailySpinDlg"];
		DialogManager.Instance.dialogInstances.Remove("DailySpinDlg");
		Destroy(old);
		DialogManager.Instance.CreateDialog(DialogManager.Instance.gameObject, "DailySpinDlg");
	}

	public void SendMail()
	{
		// Escaping encodes the spaces and the newline for the mailto query.
		string subject = Uri.EscapeDataString("Feedback " + GeneralConfig.PackageName + " v" + GeneralConfig.Version);
		string body = Uri.EscapeDataString("Level " + UserData.Instance.GetService().Level + "\n");
		Application.OpenURL("mailto:" + SupportMail + "?subject=" + subject + "&body=" + body);
	}

	public void UmengAnalysis(string eventName)
	{
		Umeng.Analytics.Event(eventName);
	}
}
