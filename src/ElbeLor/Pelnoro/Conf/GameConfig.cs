namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// Game rules; Configs.Init fills them from the GameConfig and Chapter tables, and
	/// RemoteConfigManager may overwrite the tunable ones.
	/// </summary>
	public static class GameConfig
	{
		public static int SuperSaleStartLevel;
		public static int ExtraWordStartLevel;
		public static int DailySpinStartLevel;
		public static int DailyChallengeStartLevel;

		public static int StartCoin;
		public static int LetterCoin;
		public static int RewardUpdateCoinNum;
		public static int HintPrice;
		public static int DailyReward;
		public static int FacebookLoginReward;
		public static int SendGiftReward;

		public static int RewardVideoCoinMax;
		public static int RewardVideoCoinMin;

		public static int BannerAdStartLevel;
		public static int InterstitialAdStartLevel;
		public static int RewardVideoAdStartLevel;
		public static int RewardVideoLimit;

		public static int ShowConnectFacebookFrequency;
		public static int ShowConnectFacebookMax;

		public static int TotalLevel;
		public static int TotalChapter;
		public static int[] LevelsNum;

		/// <summary>
		/// Number of levels in a chapter; chapterIndex is 0-based.
		/// </summary>
		public static int GetLevelsNum(int chapterIndex)
		{
			return LevelsNum[chapterIndex];
		}
	}
}
