/*
 * Holds one purchasable item's product ID, store product type, coin count, price and flag fields.
 */
using System;
using UnityEngine.Purchasing;

namespace ElbeLor.Pelnoro.Core
{
	[Serializable]
	public class IAPItem
	{
		public string productID;
		public ProductType productType;
		public int coinNum;
		public int price;
		public bool removeAds;
		public bool onetime;
		public int tag;
	}
}
