/*
 * A tutorial dialog that keeps a static handle to the most recently awakened instance and closes
 * itself from either its OK button or its close button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class TutorialDlg : Dialog
	{
		
		private static TutorialDlg instance = null;
		public Animator titleAnim;

		public static TutorialDlg Instance
		{
			get
			{
				return instance;
			}
		}

		protected override void Awake ()
		{
			instance = this;
		}
		
		public void BtnOkClicked ()
		{
			Close ();
		}

		public void BtnCloseClicked ()
		{
			Close ();
		}

	}
}
