using System;

/// <summary>
/// Saved progress of the game: section, target, world totals, the history log, the record boxes and
/// the first rarity counters. DataManager keeps it in LoadData and writes it as XML.
/// </summary>
[Serializable]
public class GameData
{
	// 0 means no game has started yet (only the start config panel is shown).
	public int GameSection = 0;
	public long TargetMoney = 0;
	public long TotalWorldPlus = 0;
	// TotalWorldPlus over TargetMoney, set by RecordManager.Redisplay.
	public float TotalWorldPercent = 0f;

	public long PedigreeWorld;
	public long SportsWorld;
	public long MusicWorld;
	public long IllustWorld;
	public long LiteratureWorld;
	public long MachineWorld;
	public long CommunicationWorld;
	public long EducationWorld;
	public long MedicineWorld;
	public long EntertainmentWorld;
	public long NatureWorld;
	public long CraftsmanWorld;
	public long PhysicalWorld;
	public long ServantWorld;
	public long BrainWorld;
	public long FoodWorld;
	public long CreatorWorld;
	public long ForeignCoWorld;
	public long AestheticsWorld;
	public long BusinessWorld;
	public long MathematicsWorld;
	public long LawWorld;
	public long IndividualWorld;
	public long CuriosityWorld;
	public long FantasyWorld;

	// The last four lives, newest first: spiritNo, name, five statuses, "LvN", score text.
	public string[] LogInfo1 = EmptyInfo ();
	public string[] LogInfo2 = EmptyInfo ();
	public string[] LogInfo3 = EmptyInfo ();
	public string[] LogInfo4 = EmptyInfo ();

	// Record boxes: highest Lv, lowest Lv, highest score, lowest score. The lows start at the
	// maximum so that the first life fills all four.
	public long[] TrophyConfirmationBox = new long[]{ 0, long.MaxValue, 0, long.MaxValue };
	public string[] TrophyInfo1 = EmptyInfo ();
	public string[] TrophyInfo2 = EmptyInfo ();
	public string[] TrophyInfo3 = EmptyInfo ();
	public string[] TrophyInfo4 = EmptyInfo ();

	// Rarity counters. 0 or less is reset to its base by MainManager.ManagementRareProbability.
	public int RareProbability;
	public int SRareProbability;
	public int SSRareProbability;
	public int SSSRareProbability;

	// Counts results 1 to 5 for the review, video and interstitial offers.
	public int AdsInterstitialCount;

	// Seconds between two letters of the life story.
	public float intervalForCharacterDisplay = 0.05f;
	public bool mustPushNextButton = false;

	private static string[] EmptyInfo ()
	{
		string[] info = new string[9];
		for (int i = 0; i < info.Length; i++) {
			info [i] = string.Empty;
		}
		return info;
	}
}
