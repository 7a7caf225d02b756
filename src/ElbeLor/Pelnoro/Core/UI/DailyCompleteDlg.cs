namespace ElbeLor.Pelnoro.Core.UI
{
	/// <summary>
	/// Tells the player that today's challenge is already done; OK closes it.
	/// </summary>
	public class DailyCompleteDlg : Dialog
	{
		public void BtnOkClicked()
		{
			AudioManager.Instance.PlayAudioEffect("button_click");
			Close();
		}
	}
}
