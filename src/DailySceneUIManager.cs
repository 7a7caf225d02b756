/*
 * Runs the daily scene's overlay, a self-registering singleton under the UI object that stays
 * hidden until ShowUI refreshes the coin count, calendar date and play buttons and hides GetCoin.
 * The daily-challenge button checks saved progress. It then either loads the day's level into
 * GameScene, shows the update dialog when that level cannot be read, or shows the completed
 * dialog. A normal-play button replaces it on return from GameScene once the daily is done.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class DailySceneUIManager : MonoBehaviour
{
    public GameObject btnPlay;
    public GameObject btnPlayNormal;
    public Text month;
    public Text day;
    public Text coinLabel;
    public Image coinImg;

    /// <summary>
    /// Switched on by DailyContent while reward coins fly, and switched off when they land and
    /// whenever ShowUI runs.
    /// </summary>
    public GameObject GetCoin;

    static DailySceneUIManager instance;
    public static DailySceneUIManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        base.gameObject.transform.SetParent(GameObject.Find("UI").transform);
        gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
        // Stays inactive until the scene manager calls ShowUI.
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    public void ShowUI()
    {
        this.gameObject.SetActive(true);
        UpdateUI();
        UpdateDateOnButton();
        UpdatePlayButton();
        // Both play buttons are made clickable again each time the overlay is shown.
        btnPlay.gameObject.GetComponent<Image>().raycastTarget = true;
        btnPlayNormal.gameObject.GetComponent<Image>().raycastTarget = true;
        GetCoin.SetActive(false);

    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        UpdateCoin();

    }

    public void BtnShopClicked()
    {
        DialogManager.Instance.ShowDialog("ShopDlg");
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        gameObject.GetComponent<Canvas>().sortingOrder = ElbeLor.Pelnoro.Conf.UIConfig.BaseUISortingOrder;
    }

    public void UpdateCoin()
    {
        coinLabel.text = UserData.Instance.GetService().Coin.ToString();
    }

    public void BtnHomeClicked()
    {
        SceneSwitch.Instance.SwitchToMainScene("DailyScene");
    }

    public void BtnPlayDailyChallengeClicked()
    {
        // The challenge is playable only when it is not completed, the stored login month is not
        // ahead of today's month, and today's day number is not in MonthlyProgress; for example, a
        // stored month of 5 passes in May, but 6 does not.
        if(!UserData.Instance.GetService().IfDailyCompleted && UserData.Instance.GetService().LastLoginMonth <= System.DateTime.Today.Month
            && !UserData.Instance.GetService().MonthlyProgress.Contains(System.DateTime.Today.Day))
        {
            string fileName = LevelManager.Instance.GetChallengeLevelFileName();
            LevelData data = LevelManager.Instance.ReadDailyData(fileName);
            if (data == null)
            {
                // A null result from reading the level file shows the update dialog instead of
                // starting the level.
                DialogManager.Instance.ShowDialog("UpdateDlg");
            }
            else
            {
                // The game type and answer count are set before the fade, ahead of loading
                // GameScene.
                GlobalVariables.TotalAnswersInLevel = data.Answers.Length;
                GlobalVariables.GameType = Constants.DailyChallenge;
                Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
                Timer.Schedule(this, 0.6f,
                        () =>
                        {
                            // fromScene is set just before the load, which gives the return path a
                            // way back to this scene.
                            GlobalVariables.fromScene = "DailyScene";
                            UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
                        });
            }
        }

        else if(UserData.Instance.GetService().IfDailyCompleted == true || UserData.Instance.GetService().LastLoginMonth > System.DateTime.Today.Month 
            || UserData.Instance.GetService().MonthlyProgress.Contains(System.DateTime.Today.Day))
        {
            // The else-if condition is the exact negation of the first one, so every click that
            // does not start the level shows this dialog.
            DialogManager.Instance.ShowDialog("DailyCompleteDlg");
        }
        
    }

    public void BtnPlayNormalClicked()
    {
        GlobalVariables.GameType = Constants.NormalGame;
        Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f,
                        () =>
                        {
                            GlobalVariables.fromScene = "DailyScene";
                            UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
                        });
    }

    void UpdatePlayButton()
    {
        // The normal-play button appears only on return from GameScene with the daily done;
        // otherwise the daily button is shown.
        if (GlobalVariables.fromScene == "GameScene" && UserData.Instance.GetService().IfDailyCompleted == true)
        {
            btnPlay.SetActive(false);
            btnPlayNormal.SetActive(true);
        }
        else
        {
            btnPlay.SetActive(true);
            btnPlayNormal.SetActive(false);
        }
    }

    void UpdateDateOnButton()
    {
        Functions.Instance.GetCalenderTextUpdate(month, day);
        // This is the same done test as in the click handler, so the Finished mark matches the
        // case that shows DailyCompleteDlg.
        if(UserData.Instance.GetService().IfDailyCompleted == true 
                || UserData.Instance.GetService().LastLoginMonth > System.DateTime.Today.Month 
                || UserData.Instance.GetService().MonthlyProgress.Contains(System.DateTime.Today.Day))
        {
            btnPlay.transform.Find("Finished").gameObject.SetActive(true);
        }
        else
        {
            btnPlay.transform.Find("Finished").gameObject.SetActive(false);
        }
    }

}
