using System;
using System.Collections.Generic;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
	/// <summary>
	/// The player's saved data (GameData.dat and the cloud save). Times are DateTime ticks unless
	/// named in seconds; a new player starts at level 1 of chapter 1.
	/// </summary>
	[Serializable]
	public class UserDataStruct
	{
		// progress
		public int Level = 1;				// furthest level reached
		public int CurrentLevel = 1;		// level being played
		public int Chapter = 1;
		public int CurrentChapter = 1;
		public bool AllLevelPassed;
		public int TutorialProgress;
		public int Coin = GameConfig.StartCoin;

		// the normal level in progress
		public bool HasSavedProgress;
		public int ProgressLevel;
		public bool[] HintWordMap = new bool[0];
		public bool[] FillWordMap = new bool[0];
		public List<string> FilledWords = new List<string>();
		public List<string> FoundExtraWords = new List<string>();
		public Dictionary<string, int> HintCount = new Dictionary<string, int>();
		public int CurrentHit;

		// extra words
		public bool FirstExtraWordTriggered;
		public int LevelExtraWordFound;
		public int ExtraWordLevel;
		public int ExtraWordRewardedLevel;

		// daily challenge
		public bool IfPlayedDailyToday;
		public bool IfDailyCompleted;
		public bool IfDailyTutorialCompleted;
		public bool IfDailyUITutorialCompleted;
		public bool IfFirstDailyGameCompleted;
		public bool DailyHasSavedProgress;
		public bool[] DailyHintWordMap = new bool[0];
		public bool[] DailyFillWordMap = new bool[0];
		public List<string> DailyFilledWords = new List<string>();
		public List<string> DailyFoundExtraWords = new List<string>();
		public Dictionary<string, int> DailyHintCount = new Dictionary<string, int>();
		public string CurrentButterflyWord = string.Empty;
		public int CurrentButterflyWordIndex;
		public int ButterflyNum;
		public int BeanNum;
		public List<int> MonthlyProgress = new List<int>();	// days of this month completed
		public bool[] DailyBonusClaimed = new bool[4];

		// daily spin and hint discount
		public bool Spinned;
		public int HintDiscountAmount;		// percent off
		public long HintDiscountInitTime;
		public int HintDiscountTime;		// seconds
		public int HintDiscountDuration;	// seconds
		public int HintUsedCount;

		// shop and ads
		public bool RemoveAdPurchased;
		public bool[] PurchasedOneTimeOffer = new bool[4];
		public bool FreshManSalePurchased;
		public bool FirstTimeSuperSaleShown;
		public int SuperSaleType;
		public long SaleStartTimeStamp;
		public long SaleCDStartTimeStamp;
		public bool RewardVideoTutorialFinished = true;	// no reward video tutorial exists, so none holds the button back
		public int RewardVideoWatchCount;	// today

		// logins, versions, settings
		public int LoginCount;
		public long LastLoginTime;
		public int LastLoginMonth;
		public int LastLoginYear;
		public long LastQuitTime;
		public int StartVersion;
		public int PreviousVersion;
		public int FoundNewVersion;
		public bool SoundEnabled = true;
		public bool MusicEnabled = true;
		public bool NotificationEnabled = true;

		// Facebook and achievements
		public bool FirstTimeLogin = true;
		public int FacebookNoticeCount;
		public bool RecoveredData;
		public List<string> SentFriends = new List<string>();
		public List<string> FinishedAchievements = new List<string>();
		public Dictionary<string, int> AchievementProgress = new Dictionary<string, int>();	// achievement type -> count
		public bool GetUpdatedUsersAchievement;
	}
}
