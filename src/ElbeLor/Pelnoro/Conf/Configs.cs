/*
 * Reads the JSON tables in Resources/GameConfigs into the static config classes, so Init must run
 * before any of them is read. The GameConfig table first becomes a key-to-value lookup, and every
 * key read from it must exist or the lookup throws KeyNotFoundException. Chapter, SuperSale and
 * DailySpin rows are placed by their chapter, type or index column, not by their order in the
 * file.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// Loads the config tables that GameTools converts from the workbook: Resources/GameConfigs/,
	/// one JSON array of rows per sheet, each row keyed by the sheet's column headers
	/// (GameConfig is a Key/Value sheet).
	/// </summary>
	public static class Configs
	{
		public static void Init()
		{
			Dictionary<string, JToken> game = new Dictionary<string, JToken>();
			foreach (JToken row in Load("GameConfig")) {
				// A repeated Key keeps the last row's value.
				game[(string)row["Key"]] = row["Value"];
			}
			GameConfig.SuperSaleStartLevel = (int)game["SuperSaleStartLevel"];
			GameConfig.ExtraWordStartLevel = (int)game["ExtraWordStartLevel"];
			GameConfig.DailySpinStartLevel = (int)game["DailySpinStartLevel"];
			GameConfig.DailyChallengeStartLevel = (int)game["DailyChallengeStartLevel"];
			GameConfig.StartCoin = (int)game["StartCoin"];
			GameConfig.LetterCoin = (int)game["LetterCoin"];
			GameConfig.RewardUpdateCoinNum = (int)game["RewardUpdateCoinNum"];
			GameConfig.HintPrice = (int)game["HintPrice"];
			GameConfig.DailyReward = (int)game["DailyReward"];
			GameConfig.FacebookLoginReward = (int)game["FacebookLoginReward"];
			GameConfig.SendGiftReward = (int)game["SendGiftReward"];
			GameConfig.RewardVideoCoinMax = (int)game["RewardVideoCoinMax"];
			GameConfig.RewardVideoCoinMin = (int)game["RewardVideoCoinMin"];
			GameConfig.BannerAdStartLevel = (int)game["BannerAdStartLevel"];
			GameConfig.InterstitialAdStartLevel = (int)game["InterstitialAdStartLevel"];
			GameConfig.RewardVideoAdStartLevel = (int)game["RewardVideoAdStartLevel"];
			GameConfig.RewardVideoLimit = (int)game["RewardVideoLimit"];
			GameConfig.ShowConnectFacebookFrequency = (int)game["ShowConnectFacebookFrequency"];
			GameConfig.ShowConnectFacebookMax = (int)game["ShowConnectFacebookMax"];
			SuperSaleConfig.SuperSaleTime = (int)game["SuperSaleTime"];
			SuperSaleConfig.SuperSaleCDTime = (int)game["SuperSaleCDTime"];

			JArray chapters = Load("Chapter");
			GameConfig.TotalChapter = chapters.Count;
			// Reset first, so a second Init does not add the levels again.
			GameConfig.TotalLevel = 0;
			GameConfig.LevelsNum = new int[chapters.Count];
			foreach (JToken row in chapters) {
				// chapter is 1-based: rows {chapter 1, levels 20} and {chapter 2, levels 30} give
				// LevelsNum [20, 30], TotalLevel 50 and TotalChapter 2. A chapter number above the
				// row count throws IndexOutOfRangeException.
				GameConfig.LevelsNum[(int)row["chapter"] - 1] = (int)row["levels"];
				GameConfig.TotalLevel += (int)row["levels"];
			}

			JArray shop = Load("Shop");
			ShopConfig.CoinNum = new int[shop.Count];
			ShopConfig.CoinPrice = new string[shop.Count];
			for (int i = 0; i < shop.Count; i++) {
				ShopConfig.CoinNum[i] = (int)shop[i]["num"];
				ShopConfig.CoinPrice[i] = (string)shop[i]["price"];
			}

			JArray sales = Load("SuperSale");
			// The array has one slot per row and is indexed by type, so types must run from 0 to
			// rows minus 1; a repeated type leaves another slot null.
			SuperSaleConfig.Sales = new Dictionary<string, int>[sales.Count];
			foreach (JToken row in sales) {
				SuperSaleConfig.Sales[(int)row["type"]] = new Dictionary<string, int> {
					{ "num", (int)row["num"] }, { "price", (int)row["price"] }, { "discount", (int)row["discount"] }
				};
			}

			JArray spin = Load("DailySpin");
			DailySpinConfig.Rewards = new Dictionary<string, int>[spin.Count];
			DailySpinConfig.RoulettePos = new Vector3[spin.Count];
			DailySpinConfig.RouletteRads = new float[spin.Count];
			// Slices are placed by index the same way, so Rewards, RoulettePos and RouletteRads
			// line up per slice.
			foreach (JToken row in spin) {
				int index = (int)row["index"];
				DailySpinConfig.Rewards[index] = new Dictionary<string, int> {
					{ "index", index }, { "type", (int)row["type"] }, { "num", (int)row["num"] }, { "weight", (int)row["weight"] }
				};
				DailySpinConfig.RoulettePos[index] = new Vector3((float)row["x"], (float)row["y"], 0f);
				DailySpinConfig.RouletteRads[index] = (float)row["rad"];
			}

			RemindRewardConfig.RewardInfo = new Dictionary<int, int>();
			foreach (JToken row in Load("RemindReward")) {
				// A repeated day keeps the last row's coins.
				RemindRewardConfig.RewardInfo[(int)row["day"]] = (int)row["coin"];
			}

			// Kept sorted by level, which GetRequiredWord relies on to stop at the first row past
			// the given level.
			ExtraWordConfig.RequiredWords = new SortedDictionary<int, int>();
			foreach (JToken row in Load("ExtraWord")) {
				ExtraWordConfig.RequiredWords[(int)row["level"]] = (int)row["words"];
			}
		}

		static JArray Load(string table)
		{
			// Each table is a TextAsset whose text must be a JSON array.
			return JArray.Parse(Resources.Load<TextAsset>("GameConfigs/" + table).text);
		}
	}
}
