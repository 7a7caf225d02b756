/*
 * Extra-word tutorial overlay. On enable it captures WordRegion.currCheckWord, sizes the mask to
 * that word and blocks buttons and line drawing. Step one only swaps the info panels. Step two
 * records the captured word as a found extra word, plays the feedback, clears currCheckWord and
 * finishes the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class Tutorial4 : MonoBehaviour {
    private static Tutorial4 instance;
    public static Tutorial4 Instance
    {
        get
        {
            return instance;
        }
    }
    public GameObject infoStep1;
    public GameObject infoStep2;
    public GameObject mask;
    private string checkword = string.Empty;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {

    }

    public void UpdateCamera()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }

    private void OnEnable()
    {
        GameSceneUIManager.Instance.ToggleAllBtnClickEvents(false);
        checkword = WordRegion.Instance.currCheckWord;
        int length = checkword.Length;
        // The mask is 50 units per letter plus 30 wide and 64 high: a 4-letter word gives 230 ×
        // 64. currCheckWord must not be null here, because Length is read.
        mask.GetComponent<RectTransform>().sizeDelta = new Vector2(50 * length + 30, 64);

        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnStepOneClicked()
    {
        ShowStepTwo();
    }

    public void ShowStepTwo()
    {
        infoStep1.SetActive(false);
        infoStep2.SetActive(true);
    }

    public void BtnStepTwoClicked()
    {
        // This uses the word captured in OnEnable, not whatever currCheckWord holds at click time.
        WordRegion.Instance.ProcessFoundExtraWord(checkword);
        WordRegion.Instance.ShowCheer();

        TextPreview.instance.FadeOut();
        TextPreview.instance.ShowExtraWordAnime();
        WordRegion.Instance.currCheckWord = string.Empty;
        TutorialManager.Instance.FinishTutorial();
    }

}
