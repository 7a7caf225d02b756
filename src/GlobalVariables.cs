/*
 * Holds process-wide flags and counters as static fields that any scene can read or write; they
 * keep their values across scene loads. InitGame resets several of them at startup, fills
 * ShowUpdate, ForceUpdate and updateText from the version check, and reads FirstEnter to choose
 * the first scene to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using Newtonsoft.Json;
using DG.Tweening;

public static class GlobalVariables
{
	public static string switchSceneName;
	public static string fromScene;
	public static bool FirstEnter = true;
	public static bool ResumeFromDesktop = true;
	public static bool GameMasterCreated = false;
	public static bool BannerActive = false;
	public static bool RateDisplayd = false;
	public static bool SuperSaleDisplayed = false;
	public static bool ShowUpdate = false;
	public static bool ForceUpdate = false;
	public static bool ShopRewardVideoDisplayed = false;
	public static bool ShowingTutorial = false;
	public static int GameType = Constants.NormalGame; 	// 1 stands for normal game, 2 stands for Crazy game
    public static int CurrWrongCombo = 0;
    public static int CurrentLevelExtraWordFoundNum = 0;
    public static int RewardRecallDay = 0;
    public static bool RewardRecallReceived = false;
    /// <summary>
    /// Has no initializer, so it is null until assigned; InitGame.Start assigns a new empty queue.
    /// </summary>
    public static Queue<string> DialogOpenList;
    public static int TotalAnswersInLevel = 0;
    public static string updateText;
    public static string Wintype = "Level";
    public static bool Purchasing = false;
    public static bool IsShowRewardVideoBtn = true;
    public static bool SwitchOutRate = false;
    public static bool RateOrMailTutorial = false;
    public static bool RateOrMailReward = false;
    public static bool CoinFlying = false;
    
}
