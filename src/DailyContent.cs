/*
 * Builds the daily bonus list of four stages, each needing a star count (5, 10, 15, 20) from the
 * user's BeanNum to pay out coins (30, 60, 120, 600). Every rebuild destroys the old rows and
 * instantiates one prefab row per stage, choosing an unlocked or locked look from the stars left
 * after paying for earlier unclaimed stages. A claim starts a coin-fly animation and remembers the
 * stage. When the CoinFlyComplete event arrives, the stage is marked claimed, its stars are
 * deducted and the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class DailyContent : MonoBehaviour
{

    /// <summary>
    /// Rows are addressed by array position; the index entry is one more than that position and is
    /// not read here.
    /// </summary>
    private Dictionary<string, int>[] rewardInfos = new Dictionary<string, int>[4]{
        new Dictionary<string, int> {
            {"index", 1},
            {"star", 5},
            {"reward", 30}
        },
        new Dictionary<string, int> {
            {"index", 2},
            {"star", 10},
            {"reward", 60}
        },
        new Dictionary<string, int> {
            {"index", 3},
            {"star", 15},
            {"reward", 120}
        },
        new Dictionary<string, int> {
            {"index", 4},
            {"star", 20},
            {"reward", 600}
        }
    };

    private const int completeReward = 25;
    public GameObject contentRoot;

    // rewards items under Content
    public GameObject[] rewardItems;

    public Sprite[] Icons;

    public Sprite[] LockedIcons;

    /// <summary>
    /// The stage waiting for its coin-fly to finish, or -1 when none is pending.
    /// </summary>
    private int currClaimIndex = -1;

    UnityAction eventListener;
    // Use this for initialization
    void Awake()
    {
        // Replaces any array set in the Inspector with four empty slots, one per stage.
        rewardItems = new GameObject[4];
        // The same stored delegate is passed to StartListening here and to StopListening in
        // OnDestroy.
        eventListener = new UnityAction(CoinFlyEnd);
        EventManager.Instance.StartListening(Constants.CoinFlyComplete, eventListener);
    }

    void OnEnable() 
    {

    }

    void OnDisable() 
    {

    }

	void OnDestroy()
	{
        EventManager.Instance.StopListening(Constants.CoinFlyComplete, eventListener);
	}

	// Use this for initialization
	void Start()
    {
        InitRewardItems();
    }

    void RefreshUI()
    {
        InitRewardItems();
    }

    void InitRewardItems()
    {
        // Unity defers Destroy to the end of the frame, so the old and new rows briefly coexist
        // under contentRoot.
        for (int i = 0; i < rewardItems.Length; i ++)
        {
            Destroy(rewardItems[i]);
        }
        for (int i = 0; i < rewardInfos.Length; i ++)
        {
            CreateRewardItem(i);
        }
    }

    void CreateRewardItem(int index)
    {
        int starCount = UserData.Instance.GetService().BeanNum;
        GameObject rewardItem;
        // Stage 1 has nothing before it, so it is always built unlocked, with its progress capped
        // at its 5-star goal.
        if (index == 0)
        {
            rewardItem = CreateAvailable(index);
            if (starCount < rewardInfos[0]["star"])
            {
                SetProgress(rewardItem, starCount, index);
            }
            else
            {
                SetProgress(rewardItem, rewardInfos[0]["star"], index);
            }
        }
        else
        {
            // Stars still owed to earlier unclaimed stages; claimed stages were already deducted
            // from BeanNum in CoinFlyEnd. Example with 12 stars and none claimed: stage 2 owes 5,
            // leaving 7 of 10, while stage 3 owes 15, which is more than 12, so it is locked at 0.
            int totalCostStar = 0;
            for (int i = 0; i < index; i ++)
            {
                if (UserData.Instance.GetService().DailyBonusClaimed[i] == false)
                {
                    totalCostStar += rewardInfos[i]["star"];
                }
            }
            if (starCount >= totalCostStar)
            {
                int currStar = starCount - totalCostStar;
                rewardItem = CreateAvailable(index);
                if (currStar < rewardInfos[index]["star"])
                {
                    SetProgress(rewardItem, currStar, index);
                }
                else
                {
                    SetProgress(rewardItem, rewardInfos[index]["star"], index);
                }
            }
            else
            {
                rewardItem = CreateDisable(index);
                SetProgress(rewardItem, 0, index);
            }
        }

        // Kept so that the next rebuild can destroy this row.
        rewardItems[index] = rewardItem;
    }

    GameObject CreateAvailable(int index)
    {
        int starCount = UserData.Instance.GetService().BeanNum;
        // Loaded from Resources on each call; the prefab must hold Icon, Claim (with CoinNum and
        // Available), FinishedLabel, StageIndex and ProgressBar children.
        GameObject rewardItem = Instantiate(Resources.Load("Prefabs/UI/Widgets/DailyBonusItem")) as GameObject;
        rewardItem.transform.SetParent(contentRoot.transform, false);
        // item icon
        Image image = rewardItem.transform.Find("Icon").GetComponent<Image>();
        image.sprite = Icons[index];
        // claim btn
        Button claim = rewardItem.transform.Find("Claim").GetComponent<Button>();
        Text claimReward = claim.transform.Find("CoinNum").GetComponent<Text>();
        GameObject claimAvailable = claim.transform.Find("Available").gameObject;
        GameObject FinishedLabel = rewardItem.transform.Find("FinishedLabel").gameObject;
        claimAvailable.SetActive(true);
        // A claimed stage hides its claim button and shows the finished label instead.
        if(UserData.Instance.GetService().DailyBonusClaimed[index] == true)
        {
            claim.gameObject.SetActive(false);
            FinishedLabel.SetActive(true);
        }
        else
        {
            FinishedLabel.SetActive(false);
            claimReward.text = "+" + rewardInfos[index]["reward"];
            int totalCost = 0;
            for (int i = 0; i < index; i ++)
            {
                if (UserData.Instance.GetService().DailyBonusClaimed[i] == false)
                {
                    totalCost += rewardInfos[i]["star"];
                }
            }
            // Uses the same owed-star sum as CreateRewardItem; the claim listener is added here
            // only when the remaining stars meet this stage's goal.
            if (starCount >= totalCost)
            {
                int currStar = starCount - totalCost;
                if (currStar < rewardInfos[index]["star"])
                {
                    claimAvailable.SetActive(false);
                }
                else
                {
                    claimAvailable.SetActive(true);
                    claim.onClick.AddListener(
                        () => 
                        {
                            // The button's position is read at click time and becomes the start
                            // point of the coin flight.
                            ClaimReward(claim.transform.position, index);
                        }
                    );
                }
            }
        }

        return rewardItem;
    }

    GameObject CreateDisable(int index)
    {
        // Locked rows use the locked icon and still show the reward amount, but no claim listener
        // is added to them here.
        GameObject rewardItem = Instantiate(Resources.Load("Prefabs/UI/Widgets/DailyBonusItem")) as GameObject;
        rewardItem.transform.SetParent(contentRoot.transform, false);

        Image image = rewardItem.transform.Find("Icon").GetComponent<Image>();
        image.sprite = LockedIcons[index];

        Button claim = rewardItem.transform.Find("Claim").GetComponent<Button>();
        GameObject claimAvailable = claim.gameObject.transform.Find("Available").gameObject;
        Text claimReward = claim.transform.Find("CoinNum").GetComponent<Text>();
        claimReward.text = "+" + rewardInfos[index]["reward"];
        claimAvailable.SetActive(false);

        return rewardItem;
    }

    void SetProgress(GameObject rewardItem, int num, int index)
    {
        // stage index
        Text stageIndex = rewardItem.transform.Find("StageIndex").GetComponent<Text>();
        stageIndex.text = "Stage " + (index + 1);
        // progress
        GameObject progress = rewardItem.transform.Find("ProgressBar").gameObject;
        Image progressImage = progress.transform.Find("Background").Find("Fill").GetComponent<Image>();
        Text progressText = progress.transform.Find("ProgressText").GetComponent<Text>();
        // A claimed stage shows as full whatever num is; otherwise, for example, 7 of 10 gives the
        // text 7/10 and a fill of 0.7.
        if (UserData.Instance.GetService().DailyBonusClaimed[index])
        {
            progressText.text = rewardInfos[index]["star"] + "/" + rewardInfos[index]["star"];
            progressImage.fillAmount = 1;
        }
        else
        {
            progressText.text = num + "/" + rewardInfos[index]["star"];
            progressImage.fillAmount = (float)num / (float)rewardInfos[index]["star"];
        }
    }

    void ClaimReward(Vector3 pos, int index)
    { 
        // GetCoin is switched on for the flight and switched off again in CoinFlyEnd.
        DailySceneUIManager.Instance.GetCoin.SetActive(true);
        currClaimIndex = index;
        // Flies the reward coins from the button to the current coin icon, while the pending index
        // waits for CoinFlyComplete.
        TopCanvasManager.Instance.ShowRewardCoin(pos, Functions.Instance.GetCurrentCoinImage().transform.position, 0, rewardInfos[index]["reward"], 3);
    }

    void CoinFlyEnd()
    {
        // The event is global, so an inactive list ignores it and keeps any pending claim.
        if (!gameObject.activeSelf) {
            return;
        }

        if (currClaimIndex != -1)
        {
            DailySceneUIManager.Instance.GetCoin.SetActive(false);
            UserData.Instance.GetService().DailyBonusClaimed[currClaimIndex] = true;
            // Stars are spent only at this point, after the animation; with BeanNum at 12,
            // claiming stage 1 leaves 7, and stage 2 then owes nothing.
            UserData.Instance.GetService().BeanNum -= rewardInfos[currClaimIndex]["star"];
            currClaimIndex = -1;
        }
        // The list is rebuilt even when no claim was pending, so any finished coin-fly refreshes
        // the rows.
        RefreshUI();
    }
    // Update is called once per frame
    void Update()
    {
    }
}
