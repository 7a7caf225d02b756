/*
 * Shared constants: game types, EventManager event names, tip texts, achievement type keys and how
 * long a hint discount lasts.
 */
namespace ElbeLor.Pelnoro.Core
{
	public static class Constants
	{
		// GlobalVariables.GameType
		public const int NormalGame = 1;
		public const int DailyChallenge = 2;

		// EventManager events
		public const string CoinFlyComplete = "CoinFlyComplete";
		public const string ButterflyFlyComplete = "ButterflyFlyComplete";
		public const string FacebookStatusChanged = "FacebookStatusChanged";
		public const string UserDataChanged = "UserDataChanged";

		// tips
		public const string TipFoundWord = "Already found";
		public const string TipFoundExtra = "Extra word already found";
		public const string TipClickOnlyOne = "Swipe across the letters to make a word";
		public const string TipDailyChallengeLocked = "Play more levels to unlock the Daily Challenge";

		// achievement types
		public const string TypeWordFound = "WordFound";
		/// <summary>
		/// Each type is one counter in AchievementManager's progress, shared by every achievement
		/// of that type: 500 words found completes both WordFound1 and WordFound2.
		/// </summary>
		public const string TypeCoinWordFound = "CoinWordFound";
		public const string TypeExtraWordFound = "ExtraWordFound";
		public const string TypeHintUsed = "HintUsed";

		// seconds a spin's hint discount lasts
		public const int HintDiscountDuration = 3600;
	}
}
