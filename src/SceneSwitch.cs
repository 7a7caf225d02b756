/*
 * A per-scene singleton that changes scenes with a fade. Each switch plays the fade-out on the
 * object tagged "Transition" and waits 0.6 seconds. It then records the origin in
 * GlobalVariables.fromScene and loads the target scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core;

public class SceneSwitch : MonoBehaviour {

    private static SceneSwitch instance;
    public static SceneSwitch Instance
    {
        get
        {
            return instance;
        }
    }

    private GameObject transition;

    private void Awake()
    {
        // Instance is overwritten on every Awake, so it points at the SceneSwitch in the most
        // recently loaded scene.
        instance = this;
        // The scene must contain an object tagged "Transition"; otherwise transition is null and
        // every switch method throws on GetComponent.
        transition = GameObject.FindGameObjectWithTag("Transition");
    }

    public void SwitchToChapterScene(string from)
    {
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f, () =>
        {
            GlobalVariables.fromScene = from;
            SceneManager.LoadScene("ChapterScene");
        });

        // Save runs immediately, before the delayed scene load.
        UserData.Instance.Save();
    }

    public void SwitchToMainScene(string from)
    {
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f, () =>
        {
            GlobalVariables.fromScene = from;
            SceneManager.LoadScene("MainScene");
        });
    }

    public void SwitchToDailyScene()
    {
        transition.GetComponent<Transition>().PlayFadeOutAnim();
        Timer.Schedule(this, 0.6f, () =>
        {
            // The active scene name is read inside the callback, so it names the scene that is
            // current when the load fires.
            GlobalVariables.fromScene = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("DailyScene");
        });
    }
}
