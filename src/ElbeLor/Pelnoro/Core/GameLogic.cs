using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// Starts the GameScene: reads the level (normal or today's challenge), lays out the pan and the
	/// grid, shows the game UI and the tutorial; OnComplete moves the player on and opens the win dialog.
	/// </summary>
	public class GameLogic : MonoBehaviour {

		public static GameLogic instance;
		public static GameLogic Instance {
			get {
				return instance;
			}
		}

		public bool collectExtraword;
		public List<int> wordsLength = new List<int>();
		public bool touchEnabled;
		public LevelData levelData;

		void Awake() {
			instance = this;
		}

		void Start() {
			UIManager.Instance.RefreshUI();
			AdjustScreen();
			UserDataStruct data = UserData.Instance.GetService();
			GameSceneUIManager ui = GameSceneUIManager.Instance;
			if (GlobalVariables.GameType == Constants.NormalGame) {
				levelData = LevelManager.Instance.ReadLevelData(data.CurrentLevel);
				collectExtraword = data.CurrentLevel >= GameConfig.ExtraWordStartLevel;
				ui.SetLevel(data.CurrentLevel);
			} else {
				levelData = LevelManager.Instance.ReadDailyData(LevelManager.Instance.GetChallengeLevelFileName());
				collectExtraword = true;
				ui.levelLabel.text = "Daily Challenge";
			}
			wordsLength = levelData.Answers.Select(a => a.Length).Distinct().ToList();

			Pan.Instance.Load(levelData.BaseLetters);
			WordRegion.Instance.Load(levelData);

			ui.ShowUI();
			ui.ShowButtons();
			ui.ShowSuperSale();
			// The prize button comes with the extra-word tutorial; an unclaimed prize pulses once the
			// buttons have grown back.
			ui.prizeBtn.SetActive(data.TutorialProgress >= 6);
			ui.prizeShowing = false;
			if (data.TutorialProgress >= 6 && data.LevelExtraWordFound >= ExtraWordConfig.GetRequiredWord(data.ExtraWordRewardedLevel)) {
				Timer.Schedule(this, 0.5f, () => ui.DisplayPrizeAnim());
			}

			// The extra-word tutorial (4) waits for the first extra word; the others show at once.
			if (GlobalVariables.GameType == Constants.NormalGame && TutorialManager.Instance != null) {
				TutorialManager.Instance.AddTutorial();
				if (!TutorialManager.Instance.CheckCurrentTutorial(4)) {
					TutorialManager.Instance.ShowTutorial();
				}
			}
			touchEnabled = true;
			Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
		}

		public void OnComplete() {
			UserDataStruct data = UserData.Instance.GetService();
			string dialog;
			if (GlobalVariables.GameType == Constants.NormalGame) {
				int chapter = LevelManager.Instance.GetChapter(data.CurrentLevel);
				if (data.CurrentLevel >= GameConfig.TotalLevel) {
					data.AllLevelPassed = true;
					GlobalVariables.Wintype = "Chapter";
					dialog = "MoreComingDlg";
				} else {
					if (data.CurrentLevel == data.Level) {
						data.Level++;
					}
					data.CurrentLevel++;
					data.Chapter = LevelManager.Instance.GetChapter(data.Level);
					data.CurrentChapter = LevelManager.Instance.GetChapter(data.CurrentLevel);
					GlobalVariables.Wintype = data.CurrentChapter != chapter ? "Chapter" : "Level";
					dialog = "GameWinDlg";
				}
				data.HasSavedProgress = false;
			} else {
				if (!data.MonthlyProgress.Contains(DateTime.Today.Day)) {
					data.MonthlyProgress.Add(DateTime.Today.Day);
				}
				data.DailyHasSavedProgress = false;
				dialog = "DailyWinDlg";
			}

			WordRegion.Instance.PlayFinishCellAnim();
			GameSceneUIManager.Instance.HideButtons();
			// WordRegion finishes its own bookkeeping after this call, so the save waits for the dialog.
			Timer.Schedule(this, 1.2f, () => {
				UserData.Instance.Save();
				DialogManager.Instance.ShowDialog(dialog);
			});
		}

		public void AdjustScreen() {
			// The visible width stays 7.2 world units, as in the other scenes.
			Camera.main.orthographicSize = 3.6f * (Screen.height * 1.0f / Screen.width);
		}

		void OnApplicationPause(bool isPause) {
			ApplicationController.ProcessApplicationPause(isPause);
		}

		void OnApplicationQuit() {
			ApplicationController.ProcessApplicationQuit();
		}
	}
}
