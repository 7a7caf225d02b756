using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;

/// <summary>
/// The achievements: each counts one kind of progress, kept per type in the player's data, and
/// once its target is reached it may be claimed for its coins (FinishedAchievements).
/// </summary>
public class AchievementManager
{
	public class Achievement
	{
		public string id;
		public string type;
		public int target;
		public int reward;
		public string title;

		public Achievement(string id, string type, int target, int reward, string title)
		{
			this.id = id;
			this.type = type;
			this.target = target;
			this.reward = reward;
			this.title = title;
		}
	}

	public static readonly Achievement[] Achievements = {
		new Achievement("WordFound1", Constants.TypeWordFound, 50, 20, "Find 50 words"),
		new Achievement("WordFound2", Constants.TypeWordFound, 500, 50, "Find 500 words"),
		new Achievement("WordFound3", Constants.TypeWordFound, 2000, 100, "Find 2000 words"),
		new Achievement("ExtraWordFound1", Constants.TypeExtraWordFound, 10, 20, "Find 10 extra words"),
		new Achievement("ExtraWordFound2", Constants.TypeExtraWordFound, 100, 50, "Find 100 extra words"),
		new Achievement("CoinWordFound1", Constants.TypeCoinWordFound, 10, 20, "Find 10 coin words"),
		new Achievement("CoinWordFound2", Constants.TypeCoinWordFound, 100, 50, "Find 100 coin words"),
		new Achievement("HintUsed1", Constants.TypeHintUsed, 5, 20, "Use 5 hints"),
		new Achievement("HintUsed2", Constants.TypeHintUsed, 50, 50, "Use 50 hints")
	};

	private Dictionary<string, int> progress;

	private static AchievementManager instance;
	public static AchievementManager Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Reads the progress from the player's data now loaded (again after a recovery).
	/// </summary>
	public static void Init()
	{
		UserDataStruct data = UserData.Instance.GetService();
		if (data.AchievementProgress == null)
		{
			data.AchievementProgress = new Dictionary<string, int>();
		}
		instance = new AchievementManager();
		instance.progress = data.AchievementProgress;
	}

	public int GetProgress(string type)
	{
		int num;
		progress.TryGetValue(type, out num);
		return num;
	}

	public void AchievementProgressForward(string type, int num)
	{
		progress[type] = GetProgress(type) + num;
	}

	public bool IsCompleted(Achievement achievement)
	{
		return GetProgress(achievement.type) >= achievement.target;
	}

	public bool IsClaimed(Achievement achievement)
	{
		return UserData.Instance.GetService().FinishedAchievements.Contains(achievement.id);
	}

	/// <summary>
	/// The number of achievements completed and not yet claimed.
	/// </summary>
	public int CheckAchievement()
	{
		int count = 0;
		foreach (Achievement achievement in Achievements)
		{
			if (IsCompleted(achievement) && !IsClaimed(achievement))
			{
				count++;
			}
		}
		return count;
	}

	public void Claim(Achievement achievement)
	{
		UserData.Instance.GetService().FinishedAchievements.Add(achievement.id);
		UserData.Instance.Save();
	}

	/// <summary>
	/// A player from a version before the achievements gets the hints already used counted.
	/// </summary>
	public void CheckAchievementProgressForPreviousVersion()
	{
		UserDataStruct data = UserData.Instance.GetService();
		if (GetProgress(Constants.TypeHintUsed) < data.HintUsedCount)
		{
			progress[Constants.TypeHintUsed] = data.HintUsedCount;
		}
		data.GetUpdatedUsersAchievement = true;
		UserData.Instance.Save();
	}
}
