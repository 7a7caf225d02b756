/*
 * Builds the catalogue from the shop configs in Start, registers it with Unity IAP and keeps the
 * controller that OnInitialized hands back. BuyProduct turns a button index into a product id.
 * ProcessPurchase maps the bought id back to its item, writes coins and flags into the user data,
 * saves, then refreshes the shop and dialogs. A failed purchase closes the mask and shows an error
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// Buys the shop's products through the app store. The catalogue is indexed as the buttons call
/// BuyProduct: the coin packs 0-4, remove-ads 5, the super sales 6-9 (SuperSaleType + 6), the
/// one-time offers 10-13 (tag = their PurchasedOneTimeOffer slot).
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// The item positions rest on these counts: the super sales follow the 5 coin packs and
	/// remove-ads, so SuperSaleIndex 6 equals CoinPacks + 1.
	/// </summary>
	private const int CoinPacks = 5;
	private const int SuperSaleIndex = 6;
	private const int SuperSales = 4;

	/// <summary>
	/// Filled once in Start. Its order is the index BuyProduct takes, so inserting an item anywhere
	/// but the end shifts every later button's index.
	/// </summary>
	public List<IAPItem> items = new List<IAPItem> ();

	private IStoreController storeController;

	private static Purchaser instance;
	public static Purchaser Instance { get { return instance; } }

	void Awake ()
	{
		instance = this;
	}

	// The configs are loaded in InitGame.Awake, so the catalogue is built in Start.
	void Start ()
	{
		for (int i = 0; i < CoinPacks; i++) {
			items.Add (new IAPItem { productID = "coins_" + i, productType = ProductType.Consumable, coinNum = ShopConfig.CoinNum [i] });
		}
		items.Add (new IAPItem { productID = "remove_ads", productType = ProductType.NonConsumable, removeAds = true });
		for (int i = 0; i < SuperSales; i++) {
			items.Add (new IAPItem { productID = "super_sale_" + i, productType = ProductType.Consumable,
				coinNum = SuperSaleConfig.Sales [i] ["num"] });
		}
		// Fixed coin amounts for the four offers; tag i makes offer i set PurchasedOneTimeOffer[i]
		// in ProcessPurchase.
		int[] offerCoins = { 1000, 2500, 6000, 15000 };
		for (int i = 0; i < offerCoins.Length; i++) {
			items.Add (new IAPItem { productID = "one_time_offer_" + i, productType = ProductType.NonConsumable,
				coinNum = offerCoins [i], removeAds = true, onetime = true, tag = i });
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		foreach (IAPItem item in items) {
			builder.AddProduct (item.productID, item.productType);
		}
		UnityPurchasing.Initialize (this, builder);
	}

	public void BuyProduct (int index)
	{
		// The store page takes the player away from the game.
		GlobalVariables.ResumeFromDesktop = false;
		// Until OnInitialized has run there is no controller, so the request fails at once through
		// the same path as a store failure.
		if (storeController == null) {
			OnPurchaseFailed (null, PurchaseFailureReason.PurchasingUnavailable);
			return;
		}
		storeController.InitiatePurchase (items [index].productID);
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
	}

	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Debug.Log ("IAP init failed " + error);
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		IAPItem item = items.Find (i => i.productID == e.purchasedProduct.definition.id);
		// The position is recovered so that the super-sale range check below can use it; for
		// example, super_sale_2 sits at 6 + 2 = 8, which is inside 6..9.
		int index = items.IndexOf (item);
		Debug.Log ("purchased " + item.productID);
		UserDataStruct data = UserData.Instance.GetService ();
		data.Coin += item.coinNum;
		if (item.removeAds) {
			data.RemoveAdPurchased = true;
			ElbeLorAdManager.Instance.HideBanner ();
		}
		if (item.onetime) {
			data.PurchasedOneTimeOffer [item.tag] = true;
		}
		if (index >= SuperSaleIndex && index < SuperSaleIndex + SuperSales) {
			// Only the first super sale marks the newcomer sale as bought.
			if (index == SuperSaleIndex) {
				data.FreshManSalePurchased = true;
			}
			// A bought sale ends and its cooldown starts.
			data.SaleStartTimeStamp = 0;
			data.SaleCDStartTimeStamp = DateTime.Now.Ticks;
		}
		UserData.Instance.Save ();

		MaskDlg.Instance.Disable ();
		ShopDlg.Instance.UpdateCoinNum ();
		ShopDlg.Instance.UpdateNoAdsItem ();
		ShopDlg.Instance.CheckOneTimeOffer ();
		ShopDlg.Instance.ResizeScrollView ();
		ShopDlg.Instance.CheckSuperSale ();
		if (SuperSaleDlg.Instance.gameObject.activeSelf) {
			SuperSaleDlg.Instance.Close ();
		}
		// Passes 0 coins because coinNum was already added above; the five coins only animate,
		// flying from the world origin to the coin icon.
		if (item.coinNum > 0) {
			TopCanvasManager.Instance.ShowRewardCoin (Vector3.zero,
				Functions.Instance.GetCurrentCoinImage ().transform.position, 0, 0, 5);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
	{
		Debug.Log ("purchase failed " + reason);
		MaskDlg.Instance.Disable ();
		InfoDlg.Instance.Show ("Purchase Failed", "The purchase was not completed. Please try again later.");
	}
}
