using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
	/// <summary>
	/// Sales[type] holds "num" (coins), "price" (cents) and "discount" (percent); times are in
	/// seconds.
	/// </summary>
	public static class SuperSaleConfig
	{
		public static Dictionary<string, int>[] Sales;
		public static int SuperSaleTime;
		public static int SuperSaleCDTime;
	}
}
