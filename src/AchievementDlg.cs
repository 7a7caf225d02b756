/*
 * Builds one row per achievement when the dialog wakes and fills the rows each time it is shown.
 * Rows are copies of itemTemplate under content, kept in items in the same order as
 * AchievementManager.Achievements, and Refresh pairs the two by index. Claiming pays through
 * AchievementManager, flies the coins to the coin label and refreshes the rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;

/// <summary>
/// Lists the achievements with their progress; a completed one is claimed for its coins.
/// Each row is a copy of itemTemplate named by the achievement, with Title, Progress, Claim and Done.
/// </summary>
public class AchievementDlg : Dialog
{
	public Transform content;
	public GameObject itemTemplate;
	private List<GameObject> items = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		foreach (AchievementManager.Achievement achievement in AchievementManager.Achievements)
		{
			GameObject item = Instantiate(itemTemplate, content);
			item.name = achievement.id;
			item.SetActive(true);
			item.transform.Find("Title").GetComponent<Text>().text = achievement.title;
			Button claim = item.transform.Find("Claim").GetComponent<Button>();
			AchievementManager.Achievement a = achievement;
			claim.onClick.AddListener(() => ClaimClicked(a, claim));
			items.Add(item);
		}
	}

	public override void Show()
	{
		base.Show();
		Refresh();
	}

	void Refresh()
	{
		for (int i = 0; i < items.Count; i++)
		{
			AchievementManager.Achievement achievement = AchievementManager.Achievements[i];
			// Shown progress is capped at the target: 620 words found against a 500 target reads
			// "500/500".
			int progress = System.Math.Min(AchievementManager.Instance.GetProgress(achievement.type), achievement.target);
			bool claimed = AchievementManager.Instance.IsClaimed(achievement);
			items[i].transform.Find("Progress").GetComponent<Text>().text = progress + "/" + achievement.target;
			// Claim appears only for a completed, unclaimed achievement; once it is claimed, Done
			// replaces it.
			items[i].transform.Find("Claim").gameObject.SetActive(!claimed && AchievementManager.Instance.IsCompleted(achievement));
			items[i].transform.Find("Done").gameObject.SetActive(claimed);
		}
	}

	void ClaimClicked(AchievementManager.Achievement achievement, Button claim)
	{
		AchievementManager.Instance.Claim(achievement);
		TopCanvasManager.Instance.ShowRewardCoin(claim.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0, achievement.reward, 3);
		MainSceneUIManager.Instance.CheckAchievement();
		// Refreshing hides this row's Claim button, so the same reward cannot be claimed twice
		// from the dialog.
		Refresh();
	}

	public void BtnCloseClicked()
	{
		Close();
	}
}
