using System;
using System.Collections.Generic;

/// <summary>
/// Saved bonuses, the upper rarity counters, the jobs and trophies reached and the share bonus.
/// </summary>
[Serializable]
public class GameData4
{
	// Rank bonuses waiting for the next baby; CreateBabyObjects clears them.
	public int babyRankSp;
	public int babyRankUp;
	// Sum of the trophies' effects, in percent (ManagementRareProbability).
	public int BabyRarelityUp;

	// Rarity counters. 0 or less is reset to its base by MainManager.ManagementRareProbability.
	public int ExRareProbability;
	public int ExpRareProbability;
	public int ExppRareProbability;

	public int AchievementJobCount;
	public int AchievementSpecialCount;
	// The last ten jobs, newest first, -1 for none.
	public int[] JobLog = new int[]{ -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
	// One flag a SpecialTrophy row (1 = earned). DataManager sizes it from the database.
	public int[] SpecialTrophy;
	// Jobs reached, each "<jobId>:S" or "<jobId>:F" (SentenceManager.writeJobIdToData).
	public List<string> JobRecord = new List<string> ();

	// 1 once the review question has been answered.
	public int OnReview;
	// Day of the month of the last start, and the Twitter bonuses left that day.
	public int lastLogin;
	public int twitterShareBonusCount = 3;
}
