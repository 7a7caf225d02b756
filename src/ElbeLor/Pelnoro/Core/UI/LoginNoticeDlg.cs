/*
 * Shows the notice after a Facebook login and pays the first-login bonus once. If the bonus is
 * still unclaimed, confirm locks both buttons, clears and saves the flag, submits the current
 * level and starts a coin animation. The coin-fly-complete event, listened for from Show until the
 * dialog is disabled, then closes it. Once the bonus is gone, confirm just closes.
 */
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{

    public class LoginNoticeDlg : Dialog
    {
        public Image firstTimeLoginBonus;
        public Text loginBonusText;
        public Button buttonConfirm;
        public Button buttonClose;
        /// <summary>
        /// Bound to Close in Awake, so the end of the coin animation closes the dialog.
        /// </summary>
        private UnityEngine.Events.UnityAction eventListener;
        // Set once the notice has been shown: DialogManager also hides it when creating it at launch.
        private bool shown;

        protected override void Awake()
        {
            base.Awake();
            eventListener = new UnityEngine.Events.UnityAction(Close);
        }

        protected override void Start()
        {
            base.Start();
            // The reward label is set only here, at first start, from the flag as it stands then;
            // Show only toggles the bonus image.
            if (UserData.Instance.GetService().FirstTimeLogin)
            {
                firstTimeLoginBonus.gameObject.SetActive(true);
                loginBonusText.text = "+" + GameConfig.FacebookLoginReward.ToString();
            }
            else
            {
                firstTimeLoginBonus.gameObject.SetActive(false);
                loginBonusText.text = string.Empty;
            }

        }

        public void BtnConfirm()
        {
            //playerLoggedin facebook successfully.
            if (UserData.Instance.GetService().FirstTimeLogin) //send reward for first time player
            {
                // Locking both buttons keeps the reward from being started twice while the coins
                // fly; Show unlocks them for the next opening.
                buttonConfirm.interactable = false;
                buttonClose.interactable = false;
                UserData.Instance.GetService().FirstTimeLogin = false;
                UserData.Instance.Save();
                FacebookUtilities.Instance.SubmitCurrentLevel();
                TopCanvasManager.Instance.ShowRewardCoin(buttonConfirm.transform.position,
                 Functions.Instance.GetCurrentCoinImage().transform.position,
                  0, GameConfig.FacebookLoginReward, 3);
            }
            else
            {
                Close();
            }
        }

        public override void Show()
        {
            buttonConfirm.interactable = true;
            buttonClose.interactable = true;
            shown = true;
            // The listener lives from each Show until OnDisable removes it.
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);

            if (UserData.Instance.GetService().FirstTimeLogin)
            {
                firstTimeLoginBonus.gameObject.SetActive(true);
            }
            else
            {
                firstTimeLoginBonus.gameObject.SetActive(false);
            }
            base.Show();
        }
        private void OnDisable()
        {
            // Hiding the shown dialog by any route uses up the first-login bonus, and that is saved.
            if (shown && UserData.Instance.GetService().FirstTimeLogin)
            {
                UserData.Instance.GetService().FirstTimeLogin = false;
                UserData.Instance.Save();
            }
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
        }
        void Update()
        {

        }
    }
}
