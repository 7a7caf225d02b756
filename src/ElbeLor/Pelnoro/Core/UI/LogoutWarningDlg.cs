/*
 * Asks the player to confirm logging out of Facebook. Confirm logs out through FacebookUtilities
 * and closes; cancel only closes. The static Instance is set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class LogoutWarningDlg : Dialog
    {
        private static LogoutWarningDlg instance;
        public static LogoutWarningDlg Instance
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

        protected override void Start()
        {
            base.Start();
        }

        public void BtnConfirmClicked()
        {
            FacebookUtilities.Instance.LogOutFacebook();
            Close();
        }

        public void BtnCancelClicked()
        {
            Close();
        }
    }
}
