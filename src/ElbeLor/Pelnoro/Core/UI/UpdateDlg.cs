/*
 * Prompts the player to update the app and hides the close button when a forced update is flagged.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class UpdateDlg : Dialog
	{
	
		private static UpdateDlg instance = null;
		public GameObject closeBtn;

		public static UpdateDlg Instance
		{
			get
			{
				return instance;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			instance = this;
		}

		public override void Show ()
		{
			base.Show ();
			// With ForceUpdate set, the close button is hidden, which leaves only the update
			// button.
			if (GlobalVariables.ForceUpdate) {
				closeBtn.SetActive (false);
			} else {
				closeBtn.SetActive (true);
			}
		}

		public void BtnUpdateClicked ()
		{
			AudioManager.Instance.PlayAudioEffect ("button_click");
			// The flag is cleared before the store page is opened.
			GlobalVariables.ResumeFromDesktop = false;
			Application.OpenURL ("market://details?id=" + GeneralConfig.PackageName);
		}

		public void BtnCancelClicked ()
		{
			AudioManager.Instance.PlayAudioEffect ("button_click");
			// Cancelling opens the next queued dialog, if there is one, and then hides this
			// dialog.
			if (GlobalVariables.DialogOpenList.Count > 0) {
				DialogManager.Instance.ShowDialog (GlobalVariables.DialogOpenList.Dequeue ());
			}
			Hide ();
		}

	}
}
