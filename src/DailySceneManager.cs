/*
 * Starts the daily scene by refreshing the shared UI, showing the daily overlay, fading in,
 * fitting the camera, and spawning the tutorial prefab while the tutorial is marked incomplete.
 * Escape returns to the main scene only when no tutorial is open, and app pause and quit go to
 * ApplicationController.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class DailySceneManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        UIManager.Instance.RefreshUI();
        DailySceneUIManager.Instance.ShowUI();
        Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
        AdjustScreen();
        if(UserData.Instance.GetService().IfDailyUITutorialCompleted == false)
        {
            GameObject TutorialDailyUIPrefab = Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialDailyUI")) as GameObject;
        }

    }

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape) && TutorialDailyUI.Instance == null)
        {
            SceneSwitch.Instance.SwitchToMainScene("DailyScene");
        }
	}

    public void AdjustScreen()
    {
        // Fixes the visible width at 7.2 world units, the same as in the chapter scene.
        float newHeightForCamera = 3.6f * (Screen.height*1.0f / Screen.width);
        Camera.main.orthographicSize = newHeightForCamera;
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log("###DailyScene OnApplicationPause");
        ApplicationController.ProcessApplicationPause(isPause);
    }

    void OnApplicationQuit()
    {
        Debug.Log("on applicaiton quit");
        ApplicationController.ProcessApplicationQuit();
    }
}
