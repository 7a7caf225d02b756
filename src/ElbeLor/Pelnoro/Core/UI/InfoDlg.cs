/*
 * Shows a one-button notice with a title, a message, an optional coin icon and a button label that
 * defaults to "OK". The static Instance is set in Awake so other code can reach the dialog.
 */
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    /// <summary>
    /// dlg for notification
    /// </summary>
    public class InfoDlg : Dialog
    {
        private static InfoDlg instance = null;
        public static InfoDlg Instance
        {
            get
            {
                return instance;
            }
        }


        public Text titleText;
        public Text infoText;
        public Image coinImg;
        public Text btnText;

        protected override void Awake()
        {
            base.Awake();

            instance = this;
        }

        public void Show(string title, string info, bool ifShowCoin = false, string btnText = "OK")
        {
            if (ifShowCoin)
            {
                coinImg.gameObject.SetActive(true);
            }
            else
            {
                coinImg.gameObject.SetActive(false);
            }

            titleText.text = title;
            infoText.text = info;
            this.btnText.text = btnText;
            // As the last sibling it is drawn above the dialogs before it in the same parent.
            gameObject.transform.SetAsLastSibling();
            base.Show();
        }
        public override void Close()
        {
            base.Close();
        }
    }
}
