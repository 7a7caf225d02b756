using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// The wheel's slices: Rewards[index] holds "index", "type", "num" and "weight"; RoulettePos
	/// and RouletteRads (degrees) place slice index on the wheel.
	/// </summary>
	public static class DailySpinConfig
	{
		public const int SpinRewardCoin = 1;
		public const int SpinRewardHintDiscount = 2;

		public static Dictionary<string, int>[] Rewards;
		public static Vector3[] RoulettePos;
		public static float[] RouletteRads;
	}
}
