/*
 * Runs the main scene. Awake copies any TestConfig overrides into the user's saved data and fits
 * the camera. Start refreshes the UI, checks login time and possible Facebook data recovery, shows
 * the main UI and starts the logo animation and music. The logo drops into place, and iTween then
 * calls ShowSmokeParticleEffect, which starts the smoke 0.2 seconds later. Escape opens the quit
 * dialog, and pause and quit events go to ApplicationController.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.GameEngine.Libs.Log;
using ElbeLor.Pelnoro.Conf;

public class MainSceneManager : MonoBehaviour
{
    public GameObject Logo;
    public GameObject Smoke;
    bool adDisplayed;
    GameObject transition;
    private void Awake()
    {
        Screen.fullScreen = true;
        AdjustScreen();

        // Each override applies only above its default, so a level of 1 or less, or a zero coin or
        // extra-word value, leaves saved data alone.
        if(TestConfig.Instance.level > 1) {
            UserData.Instance.GetService().CurrentLevel = TestConfig.Instance.level;
            UserData.Instance.GetService().Level = TestConfig.Instance.level;
        }

        if(TestConfig.Instance.coin > 0) {
            UserData.Instance.GetService().Coin = TestConfig.Instance.coin;
        }

        if(TestConfig.Instance.ExtraWord > 0) {
            UserData.Instance.GetService().LevelExtraWordFound = TestConfig.Instance.ExtraWord;
        }
    }
    void Start()
	{
        Debug.Log("Main Scene Start from scene" + GlobalVariables.fromScene);
        Debug.Log("Is first time enter: " + GlobalVariables.FirstEnter);
        TopCanvasManager.Instance.touchMask.SetActive(false);
        adDisplayed = false;
        UIManager.Instance.RefreshUI();
        Functions.Instance.CheckLoginTime();
        CheckIfRecovered();
        MainSceneUIManager.Instance.ShowUI();
        ShowLogoAnim();

        if (TestConfig.Instance.Silence) {
            AudioManager.Instance.SetAudioEffectMute(true);
            AudioManager.Instance.SetAudioMusicMute(true);
        }
        AudioManager.Instance.PlayAudioMusic("background");
	}

    /// <summary>
    /// Parks the logo at y 10, then moves it back to its scene position over 0.4 seconds with an
    /// overshooting ease.
    /// </summary>
    void ShowLogoAnim() {
        Debug.Log("ShowLogoAnim");
        Vector3 newPos = Logo.transform.position;
        Logo.transform.position = new Vector3(0, 10, 0);
        Logo.SetActive(true);
        iTween.Init(Logo);
        Hashtable popupParams = new Hashtable();
        popupParams.Add("position", newPos);
        popupParams.Add("time", 0.4f);
        popupParams.Add("easeType", iTween.EaseType.easeOutBack);
        // iTween calls this method by name on the target object, so renaming
        // ShowSmokeParticleEffect breaks the chain.
        popupParams.Add("oncomplete", "ShowSmokeParticleEffect");
        popupParams.Add("oncompletetarget", this.gameObject);
        iTween.MoveTo(Logo, popupParams);
    }

    void ShowSmokeParticleEffect() {
        Timer.Schedule(this,0.2f, delegate {
            Debug.Log("ShowSmokeParticleEffect");
            // Replaces the Smoke field with Logo's child named "Smoke".
            Smoke = Logo.transform.Find("Smoke").gameObject;
            Smoke.SetActive(true);
            Smoke.GetComponent<ParticleSystem>().Play();
        });
    }


    void CheckIfRecovered()
    {
        if (FacebookUtilities.Instance != null)
        {
            // Recovery runs only when Facebook is logged in and RecoveredData is still false.
            if (FacebookUtilities.Instance.CheckFacebookLogin() && !UserData.Instance.GetService().RecoveredData)
            {
                FacebookUtilities.Instance.GetAllData();
            }
        }
    }
   
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Debug.Log("escape clicked");
            // The quit dialog opens only when no other dialog is showing, so Escape over an open
            // dialog does nothing here.
            if (!DialogManager.Instance.IsDialogShowing())
            {
                AudioManager.Instance.PlayAudioEffect("button_click");
                DialogManager.Instance.ShowDialog("QuitDlg");
            }
        }
        if (Input.GetKey(KeyCode.Home))
        {
            //Home pressed
            Debug.Log("###home clicked");
        }
        if (Input.GetKey(KeyCode.Menu))
        {
            // menu clicked
            Debug.Log("###menu clicked");
        }
    }

    /// <summary>
    /// Same formula as InitGame.AdjustScreen, applied again for this scene's camera.
    /// </summary>
    public void AdjustScreen()
    {
        float hRatio = Screen.height * 1.0f / Screen.width;
        float currHeight = 3.6f * hRatio;
        Camera.main.orthographicSize = currHeight;
    }

   
    void OnApplicationPause(bool isPause) {
        Debug.Log("###MainScene OnApplicationPause");
        ApplicationController.ProcessApplicationPause(isPause);
    }

    void OnApplicationQuit()
    {
        Debug.Log("on applicaiton quit");
        ApplicationController.ProcessApplicationQuit();
    }
}
