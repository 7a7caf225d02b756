/*
 * Runs the second tutorial overlay. In step one, arrows beside the shuffle mask bounce left and
 * right. Pressing "Got it" stores TutorialProgress 3 and shows step two, which offers a free hint
 * and re-enables only the Hint button. On Start the overlay resumes at step two if that progress
 * is already stored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class Tutorial2 : MonoBehaviour {
    private static Tutorial2 instance;
    public static Tutorial2 Instance
    {
        get
        {
            return instance;
        }
    }

    
    public GameObject infoStep1;
    public GameObject infoStep2;

    public GameObject maskShuffle;
    public GameObject maskHint;
    public GameObject maskHint2;

    public GameObject leftCircle;
    public GameObject rightCircle;
    public GameObject leftArrow;
    public GameObject rightArrow;
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Progress above 2 means step one was already acknowledged, so the overlay opens straight
        // at step two.
        if (UserData.Instance.GetService().TutorialProgress > 2)
        {
            ShowStepTwo();
        }

        Hashtable leftArrowParams = new Hashtable();
        // Each arrow moves to a local x of ∓200 in 0.6 s and back, looping forever (pingPong) at
        // constant speed.
        leftArrowParams.Add("x", -200);
        leftArrowParams.Add("time", 0.6f);
        leftArrowParams.Add("easeType", "linear");
        leftArrowParams.Add("loopType", "pingPong");
        leftArrowParams.Add("isLocal", true);
        Hashtable rightArrowParams = new Hashtable();
        rightArrowParams.Add("x", 200);
        rightArrowParams.Add("time", 0.6f);
        rightArrowParams.Add("easeType", "linear");
        rightArrowParams.Add("loopType", "pingPong");
        rightArrowParams.Add("isLocal", true);

        iTween.MoveTo(leftArrow, leftArrowParams);
        iTween.MoveTo(rightArrow, rightArrowParams);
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
        // The LineDrawer is switched off so swipes draw nothing while the overlay is up.
        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnGotItClicked()
    {
        UserData.Instance.GetService().TutorialProgress = 3;
        ShowStepTwo();
    }

    public void ShowStepTwo()
    {
        infoStep1.SetActive(false);
        leftCircle.SetActive(false);
        leftArrow.SetActive(false);

        maskShuffle.SetActive(false);
        maskHint.SetActive(false);
        maskHint2.SetActive(true);
        infoStep2.SetActive(true);

        GameSceneUIManager.Instance.ShowFreeHint(true);
        // The hint discount is set together with ShowFreeHint(true) so the hint offered in this
        // step is the free one.
        UserData.Instance.GetService().HintDiscountAmount = 100;
        // OnEnable disabled every button, so the Hint button is the only one this step turns back
        // on.
        GameSceneUIManager.Instance.ToggleSelectBtnClickEvents("Hint", true);
    }
}
