/*
 * Shows a notice with an OK button that leads to the main scene. Show lifts the transition mask
 * half a second after the notice appears. OK saves user data, plays the fade-out on the object
 * tagged "Transition" and, 0.6 seconds later, sets fromScene to "GameScene" and loads MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class MoreComingDlg : Dialog
    {
        private static MoreComingDlg instance = null;
        public static MoreComingDlg  Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            instance = this;
        }

        public override void Show()
        {
            base.Show();
            Timer.Schedule(this, 0.5f, () =>
            {
                TransMaskDlg.Instance.Disable();
            });
        }

        public void BtnOkClicked()
        {
            AudioManager.Instance.PlayAudioEffect("button_click");

            UserData.Instance.Save();
            GameObject trans = GameObject.FindGameObjectWithTag("Transition");
            trans.GetComponent<Transition>().PlayFadeOutAnim();
            // The 0.6 second wait lets the fade-out run before the scene switches.
            Timer.Schedule(this, 0.6f , () =>
            {
                GlobalVariables.fromScene = "GameScene";
                SceneManager.LoadScene("MainScene");
            });
        }

    }
}
