using UnityEngine;

/// <summary>
/// Asks the player to confirm leaving the game.
/// </summary>
public class QuitDlg : Dialog
{
	public void BtnConfirmClicked()
	{
		Application.Quit();
	}

	public void BtnCancelClicked()
	{
		Close();
	}
}
