/*
 * Each fact drives the game through Play's helpers and then checks the save objects, the static
 * CurrentState and the texts on screen. Many facts loop over cases, and each case begins with
 * Start or Relaunch, so it gets a freshly launched game with CurrentState reset. Values read
 * before a relaunch, such as GameData references, are read again after it. Play leaves
 * Advertisement's ready and result as a test set them until Dispose puts them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The rules that the jobs rest on, related cases together.</summary>
public class RuleTests : Play
{
	[Fact]
	public void RarityIsDrawnBySectionThenRaisedByTheBonuses ()
	{
		Start ();
		GameData data = DataManager.LoadData;
		GameData4 data4 = DataManager.LoadData4;
		// section, Rare and SRare counters, saved rank up and special, fixed rarity, rank up and
		// special in memory, the label, the Rare counter after (-1: not checked)
		foreach (var (section, rare, sRare, savedUp, savedSp, fix, up, sp, label, counter) in new[]{
			(1, 1, 0, 0, 0, 0, 0, 0, "のーまる", 1),
			(2, 1, 0, 0, 0, 0, 0, 0, "れあ", 4),
			(2, 1000, 0, 0, 0, 0, 0, 0, "のーまる", 999),
			(2, 1, 0, 2, 0, 0, 0, 0, @"SSれあ\(2up!\)", 4),
			(1, 0, 0, 0, 0, 2, 0, 0, "Sれあ", -1),
			(3, 9, 1, 0, 0, 1, 0, 0, "Sれあ", 9),
			(1, 0, 0, 0, 0, 3, 1, 0, @"SSSれあ\(1up!\)", -1),
			(1, 0, 0, 0, 1, 0, 0, 0, @"\?\?れあ\((ねこ|りぼん)\)", -1),
			(1, 0, 0, 0, 0, 0, 2, 1, @"\?\?\+\+れあ\(ねずみ\)\(2up!\)", -1)
		}) {
			// Before runs after CurrentState is reset and before Launch, so the launch draws the
			// first baby's rarity from the saved counters and the bonuses set in memory here. In
			// section 2, a Rare counter of 1 gives れあ and leaves 4, while 1000 gives のーまる and
			// leaves 999.
			Relaunch (1, () => {
				data.GameSection = section;
				data.RareProbability = rare;
				data.SRareProbability = sRare;
				data4.babyRankUp = savedUp;
				data4.babyRankSp = savedSp;
				DataManager.SaveCurrentData ();
				CurrentState.babyFixRare = fix;
				CurrentState.babyRankUp = up;
				CurrentState.babyRankSp = sp;
			});
			// Read again after the launch, because the next case's before writes to these
			// references.
			data = DataManager.LoadData;
			data4 = DataManager.LoadData4;
			// The label is a regular expression, so its parentheses are escaped and one case
			// accepts either of two specials.
			Assert.Matches ("^赤ちゃん:" + label + "$", Get<MainManager> ().realityText.text);
			// A counter of -1 skips this check.
			if (counter >= 0) {
				Assert.Equal (counter, data.RareProbability);
			}
			// Each bonus is used by one baby.
			Assert.Equal (new[]{ 0, 0, 0, 0, 0 }, new[]{ CurrentState.babyFixRare, CurrentState.babyRankUp, CurrentState.babyRankSp, data4.babyRankUp, data4.babyRankSp });
		}
	}

	[Fact]
	public void RankAndColourFollowTheScoreBands ()
	{
		Clean ();
		ResultManager result = Get<ResultManager> ();
		// Each row holds a score, the rank with '/' for a line break, and the colour as 0–255 RGB.
		// Bands change just past each power of ten: 100 gives F, 101 gives E; 10^16 still gives
		// 神神/神 and one more gives 神神/神神.
		foreach (string row in new[]{
			"10 J 255,255,255", "11 I 150,150,150", "21 H 180,180,180", "31 G 210,210,210", "100 F 255,255,255",
			"101 E 255,210,210", "1000 E 255,210,210", "1001 D 255,180,180", "10001 C 255,150,150",
			"100001 B 255,120,120", "1000000 B 255,120,120", "1000001 A 255,90,90", "10000001 S 220,120,90", "100000001 SS 190,150,90",
			"1000000001 SSS 160,180,90", "10000000001 SS/SS 130,210,90", "100000000001 SSS/SS 100,255,90",
			"1000000000001 SSS/SSS 100,255,120", "10000000000001 神 100,255,150", "100000000000001 神神 100,255,180",
			"1000000000000001 神神/神 100,255,210", "10000000000000000 神神/神 100,255,210", "10000000000000001 神神/神神 100,255,255"
		}) {
			string[] cell = row.Split (' ');
			Tap ("ResultManager.StagingCalculateScore 100 " + cell [0] + " job life");
			Wait (6);
			Assert.Equal (ResultManager.ConvertPopulationText (long.Parse (cell [0])), result.totalScore.text);
			Assert.Equal (cell [1].Replace ('/', '\n'), result.rankText.text);
			Color c = result.rankText.color;
			// Each channel is scaled and rounded before comparing, so float error in the colour
			// doesn't fail the test.
			Assert.Equal (cell [2], string.Join (",", new[]{ c.r, c.g, c.b }.Select (v => Mathf.RoundToInt (v * 255))));
			Assert.Equal (1f, c.a);
		}
	}

	[Fact]
	public void RecordBoxesKeepTheHighestAndLowestLives ()
	{
		Start ();
		Life ("けんた");
		int lv1 = Lv;
		long score1 = DataManager.LoadData.TotalWorldPlus;
		GameData data = DataManager.LoadData;
		// After a single life, that life holds all four record boxes.
		Assert.Equal (new[]{ "けんた", "けんた", "けんた", "けんた" }, new[]{ data.TrophyInfo1 [1], data.TrophyInfo2 [1], data.TrophyInfo3 [1], data.TrophyInfo4 [1] });
		Close ();
		Life ("パンダ");
		// TotalWorldPlus adds up across lives, so the second life's score is the difference.
		long score2 = data.TotalWorldPlus - score1;
		// The second life has the lower Lv and the higher score.
		Assert.True (Lv < lv1 && score2 > score1);
		// The box holds the highest Lv, the lowest Lv, the highest score and the lowest score, in
		// that order.
		Assert.Equal (new long[]{ lv1, Lv, score2, score1 }, data.TrophyConfirmationBox);
		Assert.Equal (new[]{ "けんた", "パンダ", "パンダ", "けんた" }, new[]{ data.TrophyInfo1 [1], data.TrophyInfo2 [1], data.TrophyInfo3 [1], data.TrophyInfo4 [1] });
		// From index 7 on, TrophyInfo3 holds the Lv text and the formatted score.
		Assert.Equal (new[]{ "Lv" + Lv, ResultManager.ConvertPopulationText (score2) }, data.TrophyInfo3.Skip (7));
	}

	[Fact]
	public void LogRotatesFourLivesAndTenJobs ()
	{
		// Each old entry is filled with one mark, so the test can tell where it moved.
		Func<string, string[]> info = mark => Enumerable.Repeat (mark, 9).ToArray ();
		Start (() => {
			GameData old = DataManager.LoadData;
			old.LogInfo1 = info ("1");
			old.LogInfo2 = info ("2");
			old.LogInfo3 = info ("3");
			old.LogInfo4 = info ("4");
			DataManager.LoadData4.JobLog = new[]{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		});
		Life ("けんた");
		GameData data = DataManager.LoadData;
		string[] life = new[]{ CurrentState.spiritNo, "けんた" }.Concat (CurrentState.addStatus).Concat (new[]{ "Lv" + Lv, Text ("TotalScore") }).ToArray ();
		// The new life goes first, each older one moves down one slot, and the one marked "4"
		// drops out.
		Assert.Equal (new[]{ life, info ("1"), info ("2"), info ("3") }, new[]{ data.LogInfo1, data.LogInfo2, data.LogInfo3, data.LogInfo4 });
		int job = int.Parse (DataManager.LoadData4.JobRecord.Single ().Split (':') [0]);
		// The job just played leads JobLog, and the oldest entry, 9, drops out.
		Assert.Equal (new[]{ job, 0, 1, 2, 3, 4, 5, 6, 7, 8 }, DataManager.LoadData4.JobLog);
	}

	[Fact]
	public void TheTwoAnswersGiveOppositeRoutes ()
	{
		List<bool> goods = new List<bool> ();
		foreach (string button in new[]{ "PushRestartButton", "PushFaildRestartButton" }) {
			StagingManager road = ToChallenge ("けんた");
			string[] lines = road.scenarios.ToArray ();
			string job = CurrentState.currentJob;
			Tap ("StagingManager." + button);
			// The job name gains the good or the bad prefix; the next assertion fails if it gained
			// neither.
			bool good = CurrentState.currentJob == CurrentState.currentPreJobGood + job;
			Assert.Equal ((good ? CurrentState.currentPreJobGood : CurrentState.currentPreJobBad) + job, CurrentState.currentJob);
			goods.Add (good);
			ToResult ();
			Assert.Equal (string.Concat (good ? lines.Take (5) : new[]{ lines [0], lines [1], lines [5], lines [3], lines [6] }), Text ("ResultMainText"));
			Assert.EndsWith (good ? ":S" : ":F", DataManager.LoadData4.JobRecord.Single ());
		}
		// Both runs start from seed 1 through Start, so the different routes come from the two
		// buttons.
		Assert.NotEqual (goods [0], goods [1]);
	}

	[Fact]
	public void RepeatRebuildsFromItsLineAndKeepsTheRouteTaken ()
	{
		StagingManager road = ToChallenge ("かい");
		string[] lines = road.scenarios.ToArray ();
		Tap ("StagingManager.PushFaildRestartButton");
		Assert.StartsWith (CurrentState.currentPreJobBad, CurrentState.currentJob);
		// The failure answer for this name starts the one-more repeat.
		Until (() => CurrentState.strongNewGameCount == 1);
		Assert.Contains ("specialOneMoreText(Clone)/Text (5): ひとつもどる", Commands.Show ());
		Until (() => CurrentState.statusHash == Hash ("強かい1回回"));
		// Only the last line is told again, from the new hash, in its failure version.
		string last = road.scenarios [4];
		// The retold last line differs from the first failure version and names the current job.
		Assert.NotEqual (lines [6], last);
		Assert.Contains (CurrentState.currentJob, last);
		ToResult ();
		Assert.Equal (lines [0] + lines [1] + lines [5] + lines [3] + last, Text ("ResultMainText"));
		Assert.Equal ("1ﾘﾀｰﾝ", Text ("VerTextOnStrngNewGame"));
		Assert.EndsWith (":F", DataManager.LoadData4.JobRecord.Single ());
		// The repeat count is back to 0 once the result is shown.
		Assert.Equal (0, CurrentState.strongNewGameCount);
	}

	[Fact]
	public void ThreeShareBonusesADayThenOnlyAToast ()
	{
		Start ();
		for (int i = 0; i < 4; i++) {
			Life ("けんた");
			// The badge shows on each result while bonuses are left.
			Assert.Equal (i < 3 ? "twitterシェアで\n次の赤ちゃんの\nレア度1UP!(残" + (3 - i) + "回 / 日)" : null, Text ("rareUp"));
			Tap ("MainManager.PushTwitterShareButton");
			Wait (2);
			if (i == 0) {
				// A second share of the same life gives nothing more, and shows no badge.
				Tap ("MainManager.PushTwitterShareButton");
				Wait (2);
				Assert.Null (Text ("rareUp"));
			}
			// Each share uses one bonus: 2, 1, 0, then 0 after the fourth life.
			Assert.Equal (Math.Max (2 - i, 0), DataManager.LoadData4.twitterShareBonusCount);
			Assert.Equal (i < 3 ? 1 : 0, CurrentState.babyRankUp);
			// Printed counts all output since Clean, not only this life's.
			Assert.Equal (i < 3 ? 1 : 2, Printed ("[Toast] シェアしました"));
			Close ();
			// After closing, the next baby shows the 1up from the share, or のーまる once none was
			// left.
			Assert.EndsWith (i < 3 ? "(1up!)" : "のーまる", Get<MainManager> ().realityText.text);
		}
	}

	[Fact]
	public void VideoBonusIsTakenBackWhenNotReadySkippedOrFailed ()
	{
		foreach (var (ready, result, toast) in new[]{
			(false, ShowResult.Finished, "失敗しました"),
			(true, ShowResult.Skipped, "失敗（スキップ）しました。"),
			(true, ShowResult.Failed, "失敗しました")
		}) {
			// With these saved values the result offers the video panel, as the assertion below
			// checks.
			Start (() => {
				DataManager.LoadData.AdsInterstitialCount = 2;
				DataManager.LoadData4.OnReview = 1;
			});
			Advertisement.ready = ready;
			Advertisement.result = result;
			Life ("けんた");
			Assert.NotNull (Find ("AdMoviePanelWrap"));
			Tap ("ResultManager.PushWatchAdMovie");
			Wait (1.5f);
			Assert.Equal (1, Printed ("[Toast] " + toast));
			// The bonus is gone both from memory and from the save.
			Assert.Equal (new[]{ 0, 0, 0, 0 }, new[]{ CurrentState.babyRankUp, CurrentState.babyRankSp, DataManager.LoadData4.babyRankUp, DataManager.LoadData4.babyRankSp });
			Assert.Null (Find ("AlertPanel(Clone)"));
		}
	}

	[Fact]
	public void TrophyIsQueuedOnceAndAppliesItsEffect ()
	{
		// The saved values give three rank-ups, one special trophy already earned, and the largest
		// money target.
		Start (() => {
			DataManager.LoadData4.babyRankUp = 3;
			DataManager.LoadData4.SpecialTrophy [1] = 1;
			DataManager.LoadData.TargetMoney = long.MaxValue;
		});
		Life ("勇者");
		// Job 51 adds 3, the 10万円 trophy 1; the 1,000円 one was earned before.
		Assert.Equal (new[]{ "職業「勇者」を達成", "10万円以上の人生を送った" }, Trophies);
		Assert.Equal (4, DataManager.LoadData4.BabyRarelityUp);
		Assert.Equal (new[]{ 1, 1, 1, 0, 0 }, DataManager.LoadData4.SpecialTrophy);
		Close ();
		Assert.Equal ("勇者の伝説が、またひとつ増えたみたい。", Text ("BalloonText"));
		Life ("勇者");
		// A second life with the same job queues no trophy, and the rarity bonus stays at 4.
		Assert.Empty (Trophies);
		Assert.Null (CurrentState.trophyStock);
		Assert.Equal (4, DataManager.LoadData4.BabyRarelityUp);
	}

	[Fact]
	public void SaveResumesAndReloadingMainKeepsTheGameInMemory ()
	{
		Start ();
		// Not saved: the copy of DataManager that the result's reload of "Main" makes must not
		// read the save over it.
		DataManager.LoadData.TotalWorldPlus = 5;
		Life ("けんた");
		// After one life the highest score in the box is that life's score, so the total is 5 plus
		// it.
		Assert.Equal (5 + DataManager.LoadData.TrophyConfirmationBox [2], DataManager.LoadData.TotalWorldPlus);
		Wait (2);
		string saved = Xml ();
		Relaunch ();
		// A relaunch must load exactly what was in memory when the life ended.
		Assert.Equal (saved, Xml ());
		Assert.Equal (1, DataManager.LoadData.GameSection);
	}

	static string Xml ()
	{
		// The XmlSerializer output of the three save objects is joined into one string for
		// comparison.
		return string.Concat (new object[]{ DataManager.LoadData, DataManager.LoadData2, DataManager.LoadData4 }.Select (data => {
			StringWriter writer = new StringWriter ();
			new XmlSerializer (data.GetType ()).Serialize (writer, data);
			return writer.ToString ();
		}));
	}
}
