//------------------------------- INIT GAME
using System;
using System.Collections;
using System.Collections.Generic;
using ElbeLor.GameEngine.Libs.Log;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook;
using Facebook.Unity;
using Newtonsoft.Json;
using ElbeLor.Pelnoro.Core.UI;
using Firebase.Analytics;
using Firebase;

public class InitGame : MonoBehaviour
{
	/// <summary>
	/// Shared by LoadMainScene and LoadGameScene. It holds whichever scene load was started last.
	/// </summary>
	private AsyncOperation asyncMainScene;
	
	/// <summary>
	/// Replaced by the result of the dependency check once that finishes in Start.
	/// </summary>
	Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    
	public InitGame ()
	{
	}

    /// <summary>
    /// Configs.Init runs first. "MyGame" is then kept across scene loads, and AsyncLoad later
    /// parents shared objects under it.
    /// </summary>
    private void Awake()
    {
        ElbeLor.Pelnoro.Conf.Configs.Init();
        DontDestroyOnLoad(GameObject.Find("MyGame"));
        SdkManager.InitSDK();
        UserData.Instance.Load();
		LogManager.Debug (LogTags.GENERAL, "***********   Game Init   ************");
		// Single-touch input and a 60 fps target are set once here for the whole session.
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = 60;
		UserData.Instance.GetService().LoginCount++;
        AdjustScreen();
    }

    private void Start(){
        Hashtable rotateParams = new Hashtable();
        rotateParams.Add("z", -1);
        rotateParams.Add("time", 2.4);
        rotateParams.Add("easeType", iTween.EaseType.linear);
        rotateParams.Add("loopType", "loop");
        // iTween's RotateBy counts in full turns, so the loading image spins one turn per 2.4
        // seconds in the negative z direction, linearly, until it is destroyed.
        iTween.RotateBy(GameObject.Find("LoadingImg").gameObject, rotateParams);
        GlobalVariables.RewardRecallDay = 0;
        GlobalVariables.DialogOpenList = new Queue<string>();
        GlobalVariables.updateText = string.Empty;
        ElbeLorAdManager.Instance.Init();
        
        // Start does not wait for this check. dependencyStatus changes, and InitializeFirebase
        // runs, only when the task completes with Available.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                InitializeFirebase();
            } else {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    

            // After a 0.1 second delay, loading and the version check start as two coroutines that
            // run side by side.
            Timer.Schedule(this, 0.1f, () => { 
            StartCoroutine(AsyncLoad());
            StartCoroutine(CheckVersion());
        }); 
        
    }

    /// <summary>
    /// Turns on analytics collection and sets the sign-up method user property to "Google".
    /// </summary>
    private void InitializeFirebase() {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        Debug.Log("Set user properties.");
        FirebaseAnalytics.SetUserProperty(
          FirebaseAnalytics.UserPropertySignUpMethod,
          "Google");
      }

    /// <summary>
    /// Expects a body of at least three '#'-separated fields: version number, force flag, message.
    /// For example, "12#1#text" gives version 12, ForceUpdate true and updateText "text". An empty
    /// body or "null" skips parsing, but StartVersion and PreviousVersion are still set below.
    /// </summary>
    private IEnumerator CheckVersion()
    {
        using UnityWebRequest www = UnityWebRequest.Get(NetworkConfig.GetVersionURL);
        yield return www.Send();    
        string rawData = www.downloadHandler.text;
        if(rawData != null && rawData!= string.Empty && rawData!="null" )
        {
            string[] strSplit = rawData.Split(new[] { '#' });
            int newVersion = int.Parse(strSplit[0]);
            int forceUpdate = int.Parse(strSplit[1]);  
            GlobalVariables.updateText = strSplit[2];
            Debug.Log("New Version " + newVersion);
            Debug.Log("Current Version " + GeneralConfig.Version);
            Debug.Log("Already show update version " + UserData.Instance.GetService().FoundNewVersion);
            // FoundNewVersion records the version already announced, so each newer version sets
            // ShowUpdate only once.
            if (newVersion > GeneralConfig.Version && UserData.Instance.GetService().FoundNewVersion != newVersion) {
                GlobalVariables.ShowUpdate = true;
                UserData.Instance.GetService().FoundNewVersion = newVersion;
                Debug.Log("Show Need Update " + GlobalVariables.ShowUpdate.ToString());
            }        
            // ForceUpdate follows the server flag whether or not the server version is newer.
            if (forceUpdate == 1) {
                GlobalVariables.ForceUpdate = true;
            } else {
                GlobalVariables.ForceUpdate = false;
            }
        }
        // A stored 0 means unset, so the current build version is recorded.
        if (UserData.Instance.GetService().StartVersion == 0) {
            UserData.Instance.GetService().StartVersion = GeneralConfig.Version;
        }
        if (UserData.Instance.GetService().PreviousVersion == 0)
        {
            UserData.Instance.GetService().PreviousVersion = GeneralConfig.Version;
        }
    }

    

    /// <summary>
    /// Loads one prefab per frame so the work is spread out and the spinner keeps turning. Only the
    /// first three objects are parented under MyGame, which Awake marked to survive scene loads.
    /// </summary>
    IEnumerator AsyncLoad()
	{
        Transform myGameTransform = GameObject.Find ("MyGame").transform;
        AchievementManager.Init();
        yield return null;

        GameObject audio = Instantiate(Resources.Load<GameObject>("Prefabs/Common/AudioManager"));
        audio.transform.SetParent(myGameTransform);
        yield return null;

        GameObject sceneTransition = Instantiate(Resources.Load<GameObject>("Prefabs/Common/SceneTransition"));
        sceneTransition.transform.SetParent(myGameTransform);
        yield return null;

        GameObject sceneSwitch = Instantiate(Resources.Load<GameObject>("Prefabs/Common/sceneSwitcher"));
        sceneSwitch.transform.SetParent(GameObject.Find("MyGame").transform);
        yield return null;

        GameObject topCanvas = Instantiate(Resources.Load<GameObject>("Prefabs/Common/TopCanvas"));
        yield return null;
        
        GameObject mainSceneUI = Instantiate (Resources.Load<GameObject>("Prefabs/UI/MainSceneUI"));
        yield return null;

        GameObject gameSceneUI = (GameObject)Instantiate(Resources.Load("Prefabs/UI/GameSceneUI"));
        yield return null;

        GameObject chapterSceneUI = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ChapterSceneUI"));
        yield return null;

        GameObject dailySceneUI = Instantiate(Resources.Load<GameObject>("Prefabs/UI/DailySceneUI"));
        yield return null;


        GameObject dialogs = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Dialogs/Dialogs"));
        yield return null;


        GameObject maskDlg = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Dialogs/MaskDlg"));
        yield return null;

        GameObject transMaskDlg = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Dialogs/TransMaskDlg"));
        yield return null;

        // Creates each listed dialog under the Dialogs instance, one per frame.
        foreach (string dlg in DialogManager.Instance.GameDialogs)
        {
            DialogManager.Instance.CreateDialog(dialogs, dlg);
            yield return null;
        }

        // The tutorial manager is added only while TutorialProgress is below 7.
        if (UserData.Instance.GetService().TutorialProgress < 7)
        {
            GameObject tutorialManager = (GameObject)Instantiate(Resources.Load("Prefabs/UI/TutorialManager"));
            tutorialManager.transform.SetParent(myGameTransform.Find("UI"));
        }

        GlobalVariables.SuperSaleDisplayed = false;
        NotificationManager.RegisterForNotification();
        // Registration comes first, then every scheduled notification is cleared.
        NotificationManager.UnregisterAllNotifications();
       

        // Runs the achievement catch-up for earlier versions while the user's flag is still false.
        if (!UserData.Instance.GetService().GetUpdatedUsersAchievement)
        {
            AchievementManager.Instance.CheckAchievementProgressForPreviousVersion();
        }

        DialogManager.Instance.CloseAllDialogs();

        // FirstEnter loads build index 2 (LoadGameScene); otherwise index 1 (LoadMainScene).
        if (GlobalVariables.FirstEnter)
        {
            StartCoroutine(LoadGameScene());
        }
        else
        {
            StartCoroutine(LoadMainScene());
        }
        yield return null;
    }

	/// <summary>
	/// With activation off, loading stops at progress 0.9. At that point fromScene is set and
	/// activation allowed, so the scene switches on a later frame and isDone ends the loop.
	/// </summary>
	IEnumerator LoadMainScene() {
		asyncMainScene = SceneManager.LoadSceneAsync (1);
		asyncMainScene.allowSceneActivation = false;
		while (!asyncMainScene.isDone) {
			if (asyncMainScene.progress == 0.9f) {
                GlobalVariables.fromScene = "LogoScene";
                asyncMainScene.allowSceneActivation = true;
			}
			yield return null;
		}
		yield return asyncMainScene;
	}


	/// <summary>
	/// Same as LoadMainScene but for build index 2, and it logs progress every frame.
	/// </summary>
	IEnumerator LoadGameScene() {
		asyncMainScene = SceneManager.LoadSceneAsync (2);
		asyncMainScene.allowSceneActivation = false;
		while (!asyncMainScene.isDone) {
            Debug.Log("asyncMainScene.progress " + asyncMainScene.progress);
            if (asyncMainScene.progress == 0.9f) {
                GlobalVariables.fromScene = "LogoScene";
                asyncMainScene.allowSceneActivation = true;
            }
			yield return null;
		}
		yield return asyncMainScene;
	}

    /// <summary>
    /// Orthographic size is half the view height, so 3.6 times height/width keeps the visible width
    /// at 7.2 world units on any aspect. For example, 1080x1920 gives a ratio of 1.778 and a size
    /// of 6.4.
    /// </summary>
    public void AdjustScreen()
    {
        float hRatio = Screen.height * 1.0f / Screen.width;
        float currHeight = 3.6f * hRatio;
        Camera.main.orthographicSize = currHeight;
    }

}
