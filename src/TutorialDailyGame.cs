/*
 * Daily-game tutorial overlay. On Start it names the current butterfly word in infoText and
 * disables every button. FinishTutorial stores the completion flag, re-enables the buttons and
 * destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class TutorialDailyGame : MonoBehaviour
{
    private static TutorialDailyGame instance;
    public static TutorialDailyGame Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject mask;
    public GameObject info1;
    public GameObject info2;
    public Text infoText;

    private void Awake()
    {
        instance = this;
        UpdateCamera();
    }

    private void OnEnable()
    {

    }

    private void Start()
    {
        // The rich-text color tag highlights the word. The word is read once at Start, so later
        // changes to currButterflyWord are not shown.
        infoText.text = "Play the word <color=#0086eeff>" + WordRegion.Instance.currButterflyWord + "</color> to collect a butterfly!";
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
    }

    private void Update()
    {
    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    /// <summary>
    /// Show only activates the object. If it started inactive, Awake and Start run on this first
    /// activation.
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void ShowStepTwo()
    {
        info1.SetActive(false);
        info2.SetActive(true);
    }

    public void FinishTutorial()
    {
        // The completion flag is stored before the buttons are re-enabled and the overlay is
        // destroyed, so it is set whenever this method runs.
        UserData.Instance.GetService().IfDailyTutorialCompleted = true;
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(true);

        Destroy(this.gameObject);
    }
}
