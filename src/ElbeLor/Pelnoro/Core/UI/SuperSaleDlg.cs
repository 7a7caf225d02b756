/*
 * Shows a timed discount offer for the sale tier stored in the user data, filling the discount,
 * coin count and price from the config table row for that tier. Opening the dialog marks the sale
 * as seen. A once-per-second repeat then redraws the remaining time and closes the dialog once the
 * sale manager says the sale should no longer show. Buying shows the mask dialog and, after 0.4
 * seconds, purchases product number tier plus 6, so tier 0 maps to product 6.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
	public class SuperSaleDlg : Dialog
	{

		private static SuperSaleDlg instance = null;
		public GameObject   CoinImg;
		public Text         discountText;
		public Text         coinText;
		public Text         remainTm;
		public Text         priceText;
		public Text         newBieInfo;
		public GameObject   banner;

		public static SuperSaleDlg Instance
		{
			get
			{
				return instance;
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			instance = this;
		}

		public override void Show ()
		{
			base.Show ();
			// Both flags are set on every show, and the shop's super-sale row appears only once
			// FirstTimeSuperSaleShown is true.
			UserData.Instance.GetService ().FirstTimeSuperSaleShown = true;
			GlobalVariables.SuperSaleDisplayed = true;
			// Tier 0 is the only tier that shows the extra info text, and its banner sits 20 units
			// higher than for other tiers.
			if (UserData.Instance.GetService ().SuperSaleType == 0) {
				newBieInfo.gameObject.SetActive (true);
				banner.transform.localPosition = new Vector3 (0f, 45f, 0f);
			} else {
				banner.transform.localPosition = new Vector3 (0f, 25f, 0f);
				newBieInfo.gameObject.SetActive (false);
			}

			// Runs at once and then every second until UpdateRemainTm calls CancelInvoke.
			InvokeRepeating ("UpdateRemainTm", 0f, 1f);

			discountText.text = SuperSaleConfig.Sales [UserData.Instance.GetService ().SuperSaleType] ["discount"].ToString() + "%";
			coinText.text = SuperSaleConfig.Sales [UserData.Instance.GetService ().SuperSaleType] ["num"].ToString();
			// The config stores the price in cents, so a value of 499 shows as $4.99.
			priceText.text = "$" + (SuperSaleConfig.Sales [UserData.Instance.GetService ().SuperSaleType] ["price"] / 100f).ToString ();
		}

		public void BtnBuyClicked ()
		{
			Debug.Log ("purchase product index " + UserData.Instance.GetService ().SuperSaleType);
			MaskDlg.Instance.gameObject.SetActive (true);
			Timer.Schedule (this, 0.4f, () => {
				Purchaser.Instance.BuyProduct (UserData.Instance.GetService ().SuperSaleType + 6);
			});
		}

		public void BtnCloseClicked ()
		{
			Close ();
		}

		public void UpdateRemainTm ()
		{
			SuperSaleManager.UpdateSuperSale ();
			if (SuperSaleManager.IsShowSuperSale ()) {
				System.DateTime saleStartTm = new System.DateTime(UserData.Instance.GetService ().SaleStartTimeStamp);
				// Remaining time is the start stamp (in ticks) plus SuperSaleTime seconds, minus
				// the current local time.
				System.TimeSpan remainTs = saleStartTm.AddSeconds(SuperSaleConfig.SuperSaleTime) - System.DateTime.Now;
				if (remainTs.Ticks > 0) {
					// Only the hour, minute and second parts of the span are read, so 3725 seconds
					// left shows as 01:02:05.
					System.DateTime t = new System.DateTime(remainTs.Ticks);
					remainTm.text = string.Format("{0:D2}", (t.Hour))
						+ ":" + string.Format("{0:D2}", (t.Minute))
						+ ":" + string.Format("{0:D2}", (t.Second));
				}
			} else {
				// When the sale is over, the dialog closes and the repeat stops. When the span is
				// not positive but the sale still shows, the text keeps its last value.
				Debug.Log ("close super sale dlg");
				Close ();
				CancelInvoke ();
			}
		}
	}
}
