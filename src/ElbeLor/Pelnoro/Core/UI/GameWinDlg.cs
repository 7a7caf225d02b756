using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ElbeLor.Pelnoro.Core.UI
{
	/// <summary>
	/// Level or chapter won (GlobalVariables.Wintype); continue plays the next level, or goes to the
	/// chapter scene after a chapter.
	/// </summary>
	public class GameWinDlg : Dialog
	{
		public Text titleText;
		public GameObject btnContinue;

		public override void Show()
		{
			base.Show();
			TransMaskDlg.Instance.Disable();
			btnContinue.GetComponent<Image>().raycastTarget = true;
			if (GlobalVariables.Wintype == "Chapter")
			{
				// The chapter just finished is the one before the player's current one.
				titleText.text = "Chapter " + (UserData.Instance.GetService().CurrentChapter - 1) + " Clear!";
				AudioManager.Instance.PlayAudioEffect("chapter_clear");
			}
			else
			{
				titleText.text = "Level " + (UserData.Instance.GetService().CurrentLevel - 1) + " Clear!";
				AudioManager.Instance.PlayAudioEffect("level_clear");
			}
		}

		public void BtnContinueClicked()
		{
			AudioManager.Instance.PlayAudioEffect("button_click");
			// One tap only: the scene is about to change.
			btnContinue.GetComponent<Image>().raycastTarget = false;
			if (GlobalVariables.Wintype == "Chapter")
			{
				SceneSwitch.Instance.SwitchToChapterScene("GameScene");
			}
			else
			{
				Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
				Timer.Schedule(this, 0.6f, () =>
				{
					GlobalVariables.fromScene = "GameScene";
					SceneManager.LoadScene("GameScene");
				});
			}
		}
	}
}
