/*
 * Lets the player replace local progress with cloud data. DisplayUserData must run first, because
 * it stores the cloud record that SelectCloud later applies.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class ForceRecoverDlg : Dialog
	{
		#region variables
		public static ForceRecoverDlg instance = null;

		UserDataStruct cloudData;
		public Text cloudLevelText;
		public Text cloudCoinText;

		#region properties
		public static ForceRecoverDlg Instance { get { return instance; } }
		#endregion
		#endregion

		#region public methods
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

		public void DisplayUserData(UserDataStruct userData)
		{
			cloudData = userData;
			cloudLevelText.text = cloudData.Level.ToString();
			cloudCoinText.text = cloudData.Coin.ToString();
		}

		#endregion

		#region private methods

		public void SelectCloud()
		{
			// After the recovery, both saved-progress flags are cleared and the data is saved.
			// Only then is the level submitted, the UI refreshed and UserDataChanged raised, so
			// listeners read the recovered values.
			UserData.Instance.RecoverDataFromServer(cloudData);
			UserData.Instance.GetService().RecoveredData = true;

			UserData.Instance.GetService().HasSavedProgress = false;
			UserData.Instance.GetService().DailyHasSavedProgress = false;
			UserData.Instance.Save();

			FacebookUtilities.Instance.SubmitCurrentLevel();

			MainSceneUIManager.Instance.UpdateUI();

			EventManager.Instance.TriggerEvent(Constants.UserDataChanged);

			AchievementManager.Init();

			// A first-time login also gets the login notice before this dialog closes.
			if (UserData.Instance.GetService().FirstTimeLogin)
			{
				DialogManager.Instance.ShowDialog("LoginNoticeDlg");
			}

			Close();
		}
		#endregion

		#region callbacks
		private void Update()
		{
		}
		#endregion
	}
}
