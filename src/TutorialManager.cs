/*
 * Keeps at most one tutorial prefab as a child, chosen from the saved level and TutorialProgress.
 * AddTutorial removes any previous child and loads the matching prefab inactive, named by its
 * tutorial number. ShowTutorial activates it and sets ShowingTutorial. FinishTutorial re-enables
 * game input, records progress, saves and destroys it. CheckCurrentTutorial finds a loaded
 * tutorial by its name.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

public class TutorialManager : MonoBehaviour
{
	private static TutorialManager instance;
	public static TutorialManager Instance
	{
		get
		{
			return instance;
		}
	}

	private GameObject currentTutorial;
	
	private void Awake ()
	{
		instance = this;
	}
	
	void Start ()
	{

	}
	
	public void AddTutorial ()
	{
		if (this.transform.childCount > 0) {
			// Destroy is deferred to the end of the frame, so the old child stays at child index 0
			// until then.
			Destroy (this.transform.GetChild (0).gameObject);
		}
		Debug.Log ("Current tutorial progress is: " + UserData.Instance.GetService ().TutorialProgress);
		int currentLevel = UserData.Instance.GetService ().Level;
		Debug.Log ("Current level is:" + currentLevel);
		int progress = UserData.Instance.GetService ().TutorialProgress;
		// Each branch fires only at its own level and before its tutorial is finished. For
		// example, level 3 with progress 3 loads Tutorial2, while progress 4 skips it. Tutorial4
		// applies on any level from 12 up while progress is below 6.
		if (currentLevel == 1 && progress <= 1) {
			currentTutorial = Instantiate (Resources.Load ("Prefabs/UI/Tutorials/Tutorial1")) as GameObject;
			currentTutorial.SetActive (false);
			// CheckCurrentTutorial and FinishTutorial look for the tutorial by this name.
			currentTutorial.name = "1";
			currentTutorial.transform.SetParent (this.transform, false);
		} else if (currentLevel == 3 && progress <= 3) {
			currentTutorial = Instantiate (Resources.Load ("Prefabs/UI/Tutorials/Tutorial2")) as GameObject;
			currentTutorial.SetActive (false);
			currentTutorial.name = "2";
			currentTutorial.transform.SetParent (this.transform, false);
		} else if (currentLevel == 6 && progress <= 4) {
			currentTutorial = Instantiate (Resources.Load ("Prefabs/UI/Tutorials/Tutorial3")) as GameObject;
			currentTutorial.SetActive (false);
			currentTutorial.name = "3";
			currentTutorial.transform.SetParent (this.transform, false);
		} else if (currentLevel >= 12 && progress < 6) {
			currentTutorial = Instantiate (Resources.Load ("Prefabs/UI/Tutorials/Tutorial4")) as GameObject;
			currentTutorial.SetActive (false);
			currentTutorial.name = "4";
			currentTutorial.transform.SetParent (this.transform, false);
		}
	}

	public void ShowTutorial ()
	{
		if (this.transform.childCount > 0) {
			Debug.Log ("Show Tutorial");
			GlobalVariables.ShowingTutorial = true;
			this.transform.GetChild (0).gameObject.SetActive (true);
		} else {
			GlobalVariables.ShowingTutorial = false;
		}
	}

	public bool CheckCurrentTutorial (int index)
	{
		if (this.transform.Find (index.ToString ()) != null) {
			return true;
		}
		return false;
	}

	public void FinishTutorial ()
	{
		// A tutorial child must be loaded here, because GetChild(0) throws when the manager has no
		// children.
		GameSceneUIManager.Instance.ToggleAllBtnClickEvents (true);
		GameLogic.Instance.transform.Find ("LineDrawer").gameObject.SetActive (true);
		GlobalVariables.ShowingTutorial = false;
		// Progress is set per tutorial: 1 to 2, 2 to 4, 3 to 5 and 4 to 6. As a result, each
		// finished tutorial no longer meets its condition in AddTutorial.
		if (this.transform.GetChild (0).gameObject.name == "1") {
			UserData.Instance.GetService ().TutorialProgress = 2;
		} else if (this.transform.GetChild (0).gameObject.name == "2") {
			UserData.Instance.GetService ().TutorialProgress = 4;
		} else if (this.transform.GetChild (0).gameObject.name == "3") {
			UserData.Instance.GetService ().TutorialProgress = 5;
		} else if (this.transform.GetChild (0).gameObject.name == "4") {
			UserData.Instance.GetService ().TutorialProgress = 6;
		}
		UserData.Instance.Save ();
		Destroy (this.transform.GetChild (0).gameObject);
	}

}
