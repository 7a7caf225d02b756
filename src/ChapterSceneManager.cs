/*
 * Starts the chapter scene by refreshing the shared UI, showing the chapter overlay, fading in and
 * fitting the camera, and forwards app pause and quit to ApplicationController. The chapters
 * object is shown only for normal games.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class ChapterSceneManager : MonoBehaviour
{
    public GameObject chapters;
        void Awake()
        {
        }

    // Use this for initialization
    void Start()
    {
        UIManager.Instance.RefreshUI();
        ChapterSceneUIManager.Instance.ShowUI();
        Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
        AdjustScreen();
    }

    public void AdjustScreen()
    {
        // Orthographic size is half the view height, so this fixes the visible width at 7.2 world
        // units; at 1080x1920 the size is 3.6 × 1920/1080 = 6.4.
        float newHeightForCamera = 3.6f * (Screen.height*1.0f / Screen.width);
        Camera.main.orthographicSize = newHeightForCamera;
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log("###ChapterScene OnApplicationPause");
        ApplicationController.ProcessApplicationPause(isPause);
    }

    void OnApplicationQuit()
    {
        Debug.Log("on applicaiton quit");
        ApplicationController.ProcessApplicationQuit();
    }

    void OnEnable() 
    {
        if (GlobalVariables.GameType == Constants.NormalGame)
        {
            chapters.SetActive(true);
        }
        else
        {
            chapters.SetActive(false);
        }

    }
}
