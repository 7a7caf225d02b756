using UnityEngine;
using ElbeLor.Pelnoro.Core;

/// <summary>
/// First visit to the daily screen: explains the stars and the stage rewards once.
/// </summary>
public class TutorialDailyUI : MonoBehaviour
{
    private static TutorialDailyUI instance;
    public static TutorialDailyUI Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void BtnGotItClicked()
    {
        UserData.Instance.GetService().IfDailyUITutorialCompleted = true;
        Destroy(this.gameObject);
    }
}
