/*
 * Shows and toggles the saved sound and music settings: each toggle flips its flag in UserData,
 * mutes or unmutes the matching AudioManager channel, refreshes the icons and saves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
	/// <summary>
	/// In-game settings: sound, music, and back to the main scene.
	/// </summary>
	public class GameSettingDlg : Dialog
	{
		public GameObject soundBtn;
		public GameObject musicBtn;

		public override void Show()
		{
			base.Show();
			UpdateButtons();
		}

		/// <summary>
		/// Icons follow the saved flags, so they are right on every Show, not only after a tap.
		/// </summary>
		void UpdateButtons()
		{
			soundBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>(UserData.Instance.GetService().SoundEnabled ? "Textures/ButtonIcons/BtnSoundOn" : "Textures/ButtonIcons/BtnSoundOff");
			musicBtn.GetComponent<Image>().sprite = Resources.Load<Sprite>(UserData.Instance.GetService().MusicEnabled ? "Textures/ButtonIcons/BtnMusicOn" : "Textures/ButtonIcons/BtnMusicOff");
		}

		public void BtnSoundClicked()
		{
			UserData.Instance.GetService().SoundEnabled = !UserData.Instance.GetService().SoundEnabled;
			// Mute is the inverse of enabled: turning sound off mutes the effects.
			AudioManager.Instance.SetAudioEffectMute(!UserData.Instance.GetService().SoundEnabled);
			UpdateButtons();
			UserData.Instance.Save();
		}

		public void BtnMusicClicked()
		{
			UserData.Instance.GetService().MusicEnabled = !UserData.Instance.GetService().MusicEnabled;
			AudioManager.Instance.SetAudioMusicMute(!UserData.Instance.GetService().MusicEnabled);
			UpdateButtons();
			UserData.Instance.Save();
		}

		public void BtnHomeClicked()
		{
			AudioManager.Instance.PlayAudioEffect("button_click");
			Close();
			// Data is saved before the scene switch begins.
			UserData.Instance.Save();
			SceneSwitch.Instance.SwitchToMainScene("GameScene");
		}

		public void BtnCloseClicked()
		{
			Close();
		}
	}
}
