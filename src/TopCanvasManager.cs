using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

/// <summary>
/// The canvas above the dialogs: the touch mask, the tip line and the flying reward coins.
/// </summary>
public class TopCanvasManager : MonoBehaviour
{
	public GameObject touchMask;
	public GameObject tip;
	public Text tipText;
	public GameObject coinTemplate;
	public float tipTime = 2f;
	public float coinFlyTime = 0.6f;
	public float coinInterval = 0.1f;
	int flights;

	private static TopCanvasManager instance;
	public static TopCanvasManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		transform.SetParent(GameObject.Find("UI").transform);
		GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
	}

	public void UpdateCamera()
	{
		Functions.Instance.UpdateCamera(gameObject, "UI", UIConfig.DialogSortingOrder + 1);
	}

	public void ShowTip(string text)
	{
		tipText.text = text;
		tip.SetActive(true);
		CancelInvoke("HideTip");
		Invoke("HideTip", tipTime);
	}

	void HideTip()
	{
		tip.SetActive(false);
	}

	/// <summary>
	/// Flies count coins from one world point to another, one after another after delay seconds;
	/// when the last lands the coins are added, the coin labels updated and CoinFlyComplete sent.
	/// </summary>
	public void ShowRewardCoin(Vector3 from, Vector3 to, float delay, int coins, int count)
	{
		flights++;
		GlobalVariables.CoinFlying = true;
		GameObject[] flying = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			flying[i] = Instantiate(coinTemplate, transform);
			flying[i].transform.position = from;
			flying[i].SetActive(true);
			Hashtable args = new Hashtable();
			args.Add("position", to);
			args.Add("time", coinFlyTime);
			args.Add("delay", delay + i * coinInterval);
			args.Add("easeType", iTween.EaseType.easeInOutQuad);
			iTween.MoveTo(flying[i], args);
		}
		Timer.Schedule(this, delay + (count - 1) * coinInterval + coinFlyTime, () =>
		{
			foreach (GameObject coin in flying)
			{
				Destroy(coin);
			}
			UserData.Instance.GetService().Coin += coins;
			UserData.Instance.Save();
			MainSceneUIManager.Instance.SetCoin(UserData.Instance.GetService().Coin);
			GameSceneUIManager.Instance.UpdateCoin();
			DailySceneUIManager.Instance.UpdateCoin();
			flights--;
			GlobalVariables.CoinFlying = flights > 0;
			EventManager.Instance.TriggerEvent(Constants.CoinFlyComplete);
		});
	}
}
