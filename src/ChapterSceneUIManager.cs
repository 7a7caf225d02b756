/*
 * Drives the chapter scene's overlay, a self-registering singleton that parents itself under the
 * UI object and stays hidden until ShowUI. Enabling it fills the chapter and level labels for
 * normal games, or shows the daily challenge marker otherwise, and then turns the buttons on. The
 * home and return buttons fade out and load a scene after 0.6 seconds, and Escape takes the return
 * path.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class ChapterSceneUIManager : MonoBehaviour
{
    public Text currentChapterLabel;

    public Text currentProgressLabel;

    public GameObject currentLevel;

    public GameObject dailyChallenge;

    public GameObject titleBg;

    public GameObject[] Buttons;

    /// <summary>
    /// Set in Awake, so Instance is valid only after this object has woken, and a later instance
    /// replaces it.
    /// </summary>
    static ChapterSceneUIManager instance;
    public static ChapterSceneUIManager Instance
    {
        get { return instance; }
    }

    int currChapter = -1;

    void Awake()
    {
        instance = this;
        base.gameObject.transform.SetParent(GameObject.Find("UI").transform);
        gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
        // Because it is deactivated here, OnEnable and Start first run when ShowUI reactivates the
        // object.
        this.gameObject.SetActive(false);
    }

    void Start()
    {
        Vector2 temp = titleBg.GetComponent<RectTransform>().sizeDelta;
        // The width becomes the screen width in design-height units (Screen.width × DesighHeight /
        // Screen.height), so it follows the screen's aspect ratio while the height is kept.
        titleBg.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * ElbeLor.Pelnoro.Conf.UIConfig.DesighHeight / Screen.height, temp.y);
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = ElbeLor.Pelnoro.Conf.UIConfig.BaseUISortingOrder;
    }

    void OnEnable() 
    {
        if (GlobalVariables.GameType == Constants.NormalGame)
        {
            // Chapter and level are read from the saved user data each time the overlay is
            // enabled.
            currentChapterLabel.text = "Chapter " + UserData.Instance.GetService().Chapter;
            currentProgressLabel.text = "Level " + UserData.Instance.GetService().Level;
            currentChapterLabel.gameObject.SetActive(true);
            currentLevel.SetActive(true);
            dailyChallenge.SetActive(false);
        }
        else
        {
            currentChapterLabel.gameObject.SetActive(false);
            currentLevel.SetActive(false);
            dailyChallenge.SetActive(true);
        }
        ToggleBtnClicks(true);
    }

    public void ShowUI()
    {
        this.gameObject.SetActive(true);
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    public void HomeBtnClicked()
    {
        GameObject transition = GameObject.FindGameObjectWithTag("Transition");
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        // The 0.6 second delay lets the fade-out play before the scene load, and the fade-in is
        // started in the same callback.
        Timer.Schedule(this, 0.6f,
                () =>
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
                    transition.GetComponent<Transition>().PlayFadeInAnim();
                });
    }

    public void ReturnBtnClicked()
    {
        GameObject transition = GameObject.FindGameObjectWithTag("Transition");
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f,
                () =>
                {
                    // Goes back to whichever scene name was last stored in fromScene, with no
                    // fade-in started here.
                    UnityEngine.SceneManagement.SceneManager.LoadScene(GlobalVariables.fromScene);
                });
    }

    public void ToggleBtnClicks(bool enable)
    {
        for (int i = 0; i < Buttons.Length; i ++)
        {
            Buttons[i].SetActive(enable);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The Escape key (the Android back button) runs the same path as the return button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnBtnClicked();
        }
    }
}
