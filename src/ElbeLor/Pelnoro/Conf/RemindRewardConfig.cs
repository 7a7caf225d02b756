using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// Days away -> coins given on return.
	/// </summary>
	public static class RemindRewardConfig
	{
		public static Dictionary<int, int> RewardInfo;
	}
}
