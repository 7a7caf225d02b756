/*
 * The coin shop dialog. On wake, prices and amounts are filled from ShopConfig. On start, the
 * no-ads item and any bought one-time offers are hidden, and the scroll content is sized to the
 * rows that remain. Every buy button shows the mask dialog and calls Purchaser after 0.4 seconds.
 * CheckSuperSale shows an extra super-sale row and enlarges the background while a sale is live.
 * Closing, by button or by Escape, opens a reward video dialog instead when nothing was bought and
 * a video is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

public class ShopDlg : Dialog
{
	public Text       CoinNum;
	/// <summary>
	/// Each text is matched by position to ShopConfig.CoinNum and ShopConfig.CoinPrice, so each
	/// config array needs at least as many entries as there are texts.
	/// </summary>
	public Text[]     coinNumTexts;
	public Text[]     coinPriceTexts;
	public GameObject superSaleItem;
	public Text       superSaleText;
	public Text       superSalePrice;

	public RectTransform OffersParentTransform;
	public Image         OneTimeOfferBg;
	public RectTransform OneTimeOfferTransform;
	public GameObject[]  OneTimeOffers;
	public RectTransform ScrollTransform;

	private int shopItemNum;

	private const float OneTimeOfferItemHeight  = 138f;
	private const float OneTimeOfferItemBgMargin = 20f;
	private const float OneTimeOfferTitleHeight = 76f;
	private const float ItemSpacing             = 12f;

	public GameObject    background;
	public GameObject    ItemNoAds;
	public GameObject    OneTimeOfferTitle;

	/// <summary>
	/// Reset on each Show and set once a purchase is requested. It decides whether closing offers
	/// the reward video.
	/// </summary>
	private bool buyBtnClicked = false;

	/// <summary>
	/// This is the background size without the super-sale row. bigSize is 107 units taller to fit
	/// that row.
	/// </summary>
	private Vector2 oriSize = new Vector2(608, 869);
	private Vector2 bigSize = new Vector2(608, 976);

	private static ShopDlg instance;
	public static ShopDlg Instance
	{
		get
		{
			return instance;
		}
	}

	protected override void Awake ()
	{
		instance = this;
		int i = 0;
		foreach (Text coinNumText in coinNumTexts)
		{
			coinNumText.text = ShopConfig.CoinNum[i].ToString ();
			i++;
		}
		i = 0;
		foreach (Text coinPriceText in coinPriceTexts)
		{
			coinPriceText.text = ShopConfig.CoinPrice[i].ToString ();
			i++;
		}
	}

	protected override void Start ()
	{
		base.Start ();
		UpdateNoAdsItem ();
		// The order matters, because ResizeScrollView reads the offer sizes that CheckOneTimeOffer
		// has just set.
		CheckOneTimeOffer ();
		ResizeScrollView ();
	}

	public override void Show ()
	{
		Debug.Log ("show show dlg");
		base.Show ();
		buyBtnClicked = false;
		UpdateCoinNum ();
	}

	public void UpdateCoinNum ()
	{
		CoinNum.text = UserData.Instance.GetService ().Coin.ToString ();
	}

	public void UpdateNoAdsItem ()
	{
		if (UserData.Instance.GetService ().RemoveAdPurchased) {
			ItemNoAds.SetActive (false);
		}
	}

	public void CheckOneTimeOffer ()
	{
		// Starts from four offers and subtracts one for each purchased flag. Child i of
		// OneTimeOfferTransform is taken to be offer i.
		int itemCounter = 4;
		bool[] purchasedOffers = UserData.Instance.GetService ().PurchasedOneTimeOffer;
		for (int i = 0; i < purchasedOffers.Length; i++) {
			if (purchasedOffers [i]) {
				OneTimeOfferTransform.GetChild (i).gameObject.SetActive (false);
				itemCounter--;
			}
		}
		float bgHeight = 0;
		if (itemCounter > 0) {
			// Each visible offer takes 158 units, plus a 20-unit margin. With two offers left, the
			// height is 20 + 316 = 336, and the parent adds the 76-unit title for 412. With no
			// offers left, the height is 0, the title hides, and the parent still gets 76.
			bgHeight = OneTimeOfferItemBgMargin + itemCounter * 158f;
			OneTimeOfferTitle.SetActive (true);
		} else {
			OneTimeOfferTitle.SetActive (false);
		}
		OneTimeOfferTransform.sizeDelta = new Vector2 (680, bgHeight);
		OffersParentTransform.sizeDelta = new Vector2 (680, bgHeight + OneTimeOfferTitleHeight);
	}

	public void ResizeScrollView ()
	{
		float scrollDeltaY = 0;
		// The offer block counts toward the scroll height only while an offer is still visible.
		if (OneTimeOfferTransform.sizeDelta.y > 0) {
			scrollDeltaY += OffersParentTransform.sizeDelta.y;
		}
		int normalItemNum = 0;
		if (UserData.Instance.GetService ().RemoveAdPurchased) {
			// Normal rows are 150 units each, with one row fewer once no-ads is bought. With no
			// offers and ads not removed, the height is 6 × 150 + 210 = 1110.
			normalItemNum += 5;
		} else {
			normalItemNum += 6;
		}
		scrollDeltaY += (normalItemNum * 150f);
		ScrollTransform.sizeDelta = new Vector2 (720, scrollDeltaY + 210f );
	}

	public void BtnBuyOneTimeOfferClicked (int index)
	{
		MaskDlg.Instance.gameObject.SetActive (true);
		Timer.Schedule(this, 0.4f, () => {
			Debug.Log ("purchase product index " + index);
			Purchaser.Instance.BuyProduct (index);
			buyBtnClicked = true;
		});
	}

	public void BtnBuyClicked (int index)
	{
		MaskDlg.Instance.gameObject.SetActive (true);
		Timer.Schedule(this, 0.4f, () => {
			Debug.Log ("purchase product index " + index);
			Purchaser.Instance.BuyProduct (index);
			buyBtnClicked = true;
		});
	}

	public void BtnSuperSaleClicke ()
	{
		MaskDlg.Instance.gameObject.SetActive (true);
		Timer.Schedule (this, 0.4f, () => {
			// Uses the same product mapping as SuperSaleDlg: the sale tier plus 6.
			Purchaser.Instance.BuyProduct (UserData.Instance.GetService ().SuperSaleType + 6);
		});
	}


	private void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			AudioManager.Instance.PlayAudioEffect ("button_click");
			CloseShopDlg ();
		}
	}

	public void CheckSuperSale ()
	{
		// The row appears only while the sale is live and after the sale dialog has been shown
		// once.
		if (SuperSaleManager.IsShowSuperSale () && UserData.Instance.GetService ().FirstTimeSuperSaleShown) {
			superSaleItem.SetActive (true);
			superSaleText.text = SuperSaleConfig.Sales [UserData.Instance.GetService ().SuperSaleType] ["num"].ToString ();
			superSalePrice.text = "$" + (SuperSaleConfig.Sales [UserData.Instance.GetService ().SuperSaleType] ["price"] / 100f).ToString ();
			background.GetComponent<RectTransform> ().sizeDelta = bigSize;
		} else {
			superSaleItem.SetActive (false);
			background.GetComponent<RectTransform> ().sizeDelta = oriSize;
		}
	}

	public void CloseShopDlg ()
	{
		// If no purchase was requested and a reward video is ready, the shop hides and the reward
		// video dialog opens. Otherwise the shop closes normally.
		if (!buyBtnClicked && ElbeLorAdManager.Instance.IsRewardVideoLoaded()) {
			DialogManager.Instance.ShowDialog ("RewardVideoDlg");
			Hide ();
		} else {
			Close();
		}
	}
}
