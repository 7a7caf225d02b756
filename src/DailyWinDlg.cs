/*
 * Shows the daily-win dialog, whose continue button sends coins flying from the button to the coin
 * counter. Show subscribes to CoinFlyComplete. When the flight ends, CoinFlyEnd calls Close, which
 * switches to the daily scene and unsubscribes, so each Show is paired with one Close.
 */
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DailyWinDlg : Dialog
{

	private static DailyWinDlg instance;

	UnityAction eventListener;
	public GameObject bgLight;
	public GameObject btnClose;
	public GameObject btnContinue;

	public static DailyWinDlg Instance { get { return instance; } }

	protected override void Awake()
	{
		base.Awake();
		instance = this;

		eventListener = CoinFlyEnd;
		Functions.Instance.LoopRotate(bgLight, 24.0f);
	}

	public override void Show()
	{

		base.Show();

		TransMaskDlg.Instance.Disable();


		// Both buttons are re-enabled on every Show because BtnContinueClicked turns them off.
		btnContinue.gameObject.GetComponent<Image>().raycastTarget = true;
		btnClose.gameObject.GetComponent<Image>().raycastTarget = true;
		EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);
		AudioManager.Instance.PlayAudioEffect("chapter_clear");

	}

	public override void Close()
	{
		base.Close();

		SceneSwitch.Instance.SwitchToDailyScene();

		EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
	}
	protected override void Start()
	{
		base.Start();
	}

	void Update()
	{

	}

	public void BtnContinueClicked()
	{
		// Blocking both buttons until the dialog closes stops a second click from starting another
		// coin flight.
		btnContinue.gameObject.GetComponent<Image>().raycastTarget = false;
		btnClose.gameObject.GetComponent<Image>().raycastTarget = false;
		TopCanvasManager.Instance.ShowRewardCoin(btnContinue.transform.position, // source
												 Functions.Instance.GetCurrentCoinImage().transform.position, // target
												 0,
												 25,
												 3);
	}

	void CoinFlyEnd()
	{
		Close();
	}
}
