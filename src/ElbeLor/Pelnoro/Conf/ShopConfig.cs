namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// The shop's coin packs, filled from the Shop table.
	/// </summary>
	public static class ShopConfig
	{
		public static int[] CoinNum;
		public static string[] CoinPrice;
	}
}
