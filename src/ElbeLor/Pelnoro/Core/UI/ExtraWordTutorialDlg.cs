/*
 * A tutorial dialog that registers itself as the shared instance on Awake and closes from either
 * its OK button or its close button.
 */
#pragma warning disable 0649

using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class ExtraWordTutorialDlg : Dialog
	{
		#region variables

		static ExtraWordTutorialDlg instance = null;

		public Animator titleAnim;

#pragma warning restore 0649

        #endregion

        #region properties

        #endregion

        #region public methods
        public static ExtraWordTutorialDlg Instance { get { return instance; } }

        #endregion

        #region life cycle

        protected override void Awake()
		{
			base.Awake();
			instance = this;
		}

		protected override void Start()
		{
			base.Start();
		}
		#endregion

		#region private methods
		void ShowTitle()
		{
			// Fires the show trigger on titleAnim, which must be assigned for this to work.
			titleAnim.SetTrigger("show");
		}
		#endregion

		#region callbacks

		public void BtnOkClicked()
		{
			Close();
		}

		public void BtnCloseClicked()
		{
			Close();
		}
		#endregion

	}
}
