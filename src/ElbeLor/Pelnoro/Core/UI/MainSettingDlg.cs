/*
 * Runs the settings panel: sound, music and notification switches, plus rate-us, contact, quit,
 * how-to-play and the Facebook button. Each switch flips its flag in UserData, swaps the button
 * sprite between its On and Off textures, applies the change through AudioManager or
 * NotificationManager and saves. Show redraws all three sprites from the saved flags. The Facebook
 * button's label and bonus tag follow the login state; they are refreshed in Awake and on every
 * FacebookStatusChanged event for as long as the panel exists. Clicking the button logs in, or
 * asks for confirmation through LogoutWarningDlg before logging out.
 */
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class MainSettingDlg : Dialog
    {
        public GameObject loginFacebookBtn;
        public GameObject rateUsBtn;
        public GameObject quitBtn;
        public GameObject musicBtn;
        public GameObject soundBtn;
        public GameObject bonusTag;
        public GameObject iconFb;
        /// <summary>
        /// One delegate serves StartListening in Awake and StopListening in OnDestroy, so the
        /// subscription lasts the panel's whole lifetime, not just while it is shown.
        /// </summary>
        private UnityEngine.Events.UnityAction eventListener;
        private bool toggleClickEnabled;
        public GameObject notificationBtn;
        public static MainSettingDlg instance;
        public static MainSettingDlg Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            eventListener = new UnityEngine.Events.UnityAction(UpdateFacebookBookButton);
            EventManager.Instance.StartListening(Constants.FacebookStatusChanged, eventListener);
            instance = this;
            // Called once directly so the button is right before any status event arrives.
            UpdateFacebookBookButton();
        }

        void UpdateFacebookBookButton()
        {
            if (FacebookUtilities.Instance.CheckFacebookLogin())
            {
                bonusTag.SetActive(false);
                // While logged in the button logs out and hides the bonus tag; when logged out it
                // reads "Data Sync". The panel may be hidden when the status changes, so the label is
                // found among inactive children too.
                loginFacebookBtn.GetComponentInChildren<Text>(true).text = "Logout";
            }
            else
            {
                bonusTag.SetActive(true);
                loginFacebookBtn.GetComponentInChildren<Text>(true).text = "Data Sync";
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void Show()
        {
            base.Show();
            toggleClickEnabled = false;
            // Sprites are taken from the saved flags, so the buttons match settings changed
            // anywhere since the last opening.
            if (UserData.Instance.GetService().NotificationEnabled)
            {
                notificationBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOn");
            }
            else
            {
                notificationBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOff");
            }
            if (UserData.Instance.GetService().SoundEnabled)
            {
                soundBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
            }
            else
            {
                soundBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
            }

            if (UserData.Instance.GetService().MusicEnabled)
            {
                musicBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
            }
            else
            {
                musicBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
            }
            toggleClickEnabled = true;
        }

        public void BtnQuitClicked()
        {
            Debug.Log("BtnQuitClicked");
            DialogManager.Instance.ShowDialog("QuitDlg");
        }

        public void BtnRateUsClicked()
        {
            Debug.Log("BtnRateUsClicked");
            Application.OpenURL("market://details?id=" + GeneralConfig.PackageName);
        }

        public void BtnContactUsClicked()
        {
            Debug.Log("BtnContactUsClicked");
            Functions.Instance.SendMail();
        }

        public void BtnLoginFacebookClicked()
        {
            Debug.Log("BtnLoginFacebookClicked");
            // When logged in, a confirmation dialog does the logout; otherwise login starts at
            // once. The label changes only when FacebookStatusChanged is raised.
            if (FacebookUtilities.Instance.CheckFacebookLogin())
            {
                DialogManager.Instance.ShowDialog("LogoutWarningDlg");
            }
            else
            {
                FacebookUtilities.Instance.LoginWithFacebook();

            }
        }

        public void BtnSoundClicked()
        {
            // The flag, the mute state and the sprite change together, and the flag is saved after
            // either branch.
            if (UserData.Instance.GetService().SoundEnabled)
            {
                UserData.Instance.GetService().SoundEnabled = false;
                AudioManager.Instance.SetAudioEffectMute(true);
                soundBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
            }
            else
            {
                soundBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
                UserData.Instance.GetService().SoundEnabled = true;
                AudioManager.Instance.SetAudioEffectMute(false);
            }
            UserData.Instance.Save();
        }

        public void BtnMusicClicked()
        {
            // Same pattern as the sound switch, for music mute.
            if (UserData.Instance.GetService().MusicEnabled)
            {
                UserData.Instance.GetService().MusicEnabled = false;
                AudioManager.Instance.SetAudioMusicMute(true);
                musicBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
            }
            else
            {
                musicBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
                UserData.Instance.GetService().MusicEnabled = true;
                AudioManager.Instance.SetAudioMusicMute(false);
            }
            UserData.Instance.Save();
        }
        public void BtnHowToPlayClicked()
        {
            DialogManager.Instance.ShowDialog("HowToPlayExtraDlg");
        }
        public void BtnNotificationClicked()
        {
            // Turning off only clears scheduled notifications; turning on clears them and then
            // registers them anew.
            if (UserData.Instance.GetService().NotificationEnabled)
            {
                UserData.Instance.GetService().NotificationEnabled = false;
                notificationBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOff");
                NotificationManager.ClearNotifications();
                UserData.Instance.GetService().NotificationEnabled = false;
                Debug.Log("disable notification");
            }
            else
            {
                notificationBtn.GetComponent<UnityEngine.UI.Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnNotificationOn");
                UserData.Instance.GetService().NotificationEnabled = true;
                NotificationManager.ClearNotifications();
                NotificationManager.RegisterNotifications();
                // Sound effects follow the sound setting.
                AudioManager.Instance.SetAudioEffectMute(!UserData.Instance.GetService().SoundEnabled);
            }
            UserData.Instance.Save();

        }


        public void BtnCloseClicked()
        {
            Close();
        }

        void OnDestroy()
        {
            // Removes the listener added in Awake so the event manager keeps no callback to the
            // destroyed panel.
            EventManager.Instance.StopListening(Constants.FacebookStatusChanged, eventListener);
        }
    }
}
