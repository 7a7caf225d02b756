/*
 * Last informational tutorial overlay. Awake registers the instance, places the canvas on the main
 * camera at dialog sorting order and turns off the LineDrawer. "Got it" hands control to
 * TutorialManager.FinishTutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class Tutorial3 : MonoBehaviour {
    private static Tutorial3 instance;
    public static Tutorial3 Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        UpdateCamera();
        GameLogic.Instance.gameObject.transform.Find("LineDrawer").gameObject.SetActive(false);
    }

    public void BtnGotItClicked()
    {
        TutorialManager.Instance.FinishTutorial();
    }

    public void UpdateCamera()
    {
        // Each overlay binds its canvas to the current main camera on the UI sorting layer at
        // UIConfig.DialogSortingOrder.
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        gameObject.GetComponent<Canvas>().sortingLayerName = "UI";
        
        gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.DialogSortingOrder;
    }
}
