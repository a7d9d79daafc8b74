/*
 * Each test drives the game like a player, through the shared helpers that start it, tap buttons
 * named as "Class.Method arguments", wait, and read texts, sounds and printed lines back. The
 * tests run in the order a player meets things: first launch, resume, naming the baby, the road of
 * scenario lines, the challenge, the result, sections, shares, ads and the records panel. Many
 * tests seed saved data in the callback given to Start, before the main screen appears. The last
 * test checks the yen formatting on its own, with no game running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>One test for each thing the game does, in the order that a player meets them.</summary>
public class JobTests : Play
{
	[Fact]
	public void FirstLaunchBeginsSectionOne ()
	{
		Clean ();
		Assert.NotNull (Find ("StartConfigPanel"));
		Assert.Null (Find ("MainUiCanvas"));
		Tap ("MainManager.PushLightweightButton");
		// The lightweight choice turns off antialiasing on the main camera, and the level it picks
		// is written to GameData2.xml.
		Assert.False (Camera.main.GetComponent<Antialiasing> ().enabled);
		Assert.Equal (ConstBalloon.NewGameTalk.Talk [0], Text ("BalloonText"));
		Pages (ConstBalloon.NewGameTalk.Talk.Length);
		Wait (3);
		Assert.Equal (1, DataManager.LoadData.GameSection);
		Assert.Equal (200000, DataManager.LoadData.TargetMoney);
		// The goal text joins its parts with non-breaking spaces, and 0% is the progress toward
		// the 200,000 yen target of section 1.
		Assert.Equal ("次の目標\u00A020万円\u00A0(0%)", Text ("AchievementPanel"));
		Assert.Equal (ConstBalloon.StartDisplayTalk.InitialTalk, Text ("BalloonText"));
		Assert.Contains ("<GameSection>1<", File.ReadAllText (Path.Combine (Folder, "GameData.xml")));
		Assert.Contains ("<GameLightweightLv>1<", File.ReadAllText (Path.Combine (Folder, "GameData2.xml")));
	}

	[Fact]
	public void ResumeShowsTheMainScreenAndRenewsTheDailyBonus ()
	{
		Start (() => {
			// Day % 28 + 1 can never equal today's day: day 5 gives 6 and day 28 gives 1. So the
			// saved login always looks like an earlier day, and the test expects the daily share
			// bonus to reset to 3 and the login day to become today.
			DataManager.LoadData4.lastLogin = DateTime.Now.Day % 28 + 1;
			DataManager.LoadData4.twitterShareBonusCount = 0;
		});
		Assert.Null (Find ("StartConfigPanel"));
		Assert.NotNull (Find ("StartButton"));
		Assert.Equal ("次の目標\u00A020万円\u00A0(0%)", Text ("AchievementPanel"));
		Assert.Contains (Text ("BalloonText"), ConstBalloon.StartDisplayTalk.Talk);
		// Every baby position holds exactly one child, so a baby is placed on each at resume.
		Assert.All (Get<MainManager> ().babyPosition, p => Assert.Equal (1, p.transform.childCount));
		Assert.Equal (3, DataManager.LoadData4.twitterShareBonusCount);
		Assert.Equal (DateTime.Now.Day, DataManager.LoadData4.lastLogin);
	}

	[Fact]
	public void RewardPanelTapGivesTheNextBabyItsBonus ()
	{
		Start (() => DataManager.LoadData4.OnReview = 1);
		// Relaunches with seeds 2 to 59 until a reward panel shows a kind in PRText; reaching seed
		// 60 fails the test.
		for (int seed = 2; string.IsNullOrEmpty (Text ("PRText")); seed++) {
			Assert.True (seed < 60, "no reward panel");
			Relaunch (seed);
			Wait (1);
		}
		string kind = Text ("PRText");
		Tap ("MainManager.PushRewordPanel");
		Tap ("MainManager.PushRewordPanel");
		Wait (0.5f);
		// Section 1 offers a special type, a rank up or a Rare floor.
		int[] expected = kind == "SP" ? new[]{ 1, 0, 0 } : kind == "UP" ? new[]{ 0, 1, 0 } : new[]{ 0, 0, 1 };
		// Exactly one of the three bonus fields is 1, and which one depends on the kind the panel
		// showed.
		Assert.Equal (expected, new[]{ CurrentState.babyRankSp, CurrentState.babyRankUp, CurrentState.babyFixRare });
		Assert.StartsWith ("つぎの赤ちゃん", Text ("AlertBlackBack"));
		Assert.Equal (string.Empty, Text ("PRText"));
	}

	[Fact]
	public void BalloonPagesTurnAndTheCallbackFollowsTheLast ()
	{
		Start ();
		Tap ("MainManager.PushRotateMainCameraWrap");
		Wait (3);
		string[] pages = CurrentState.startBabyText [0];
		int sounds = Played ("balloonSE");
		for (int i = 0; i < pages.Length; i++) {
			Assert.Equal (pages [i], Text ("BalloonText"));
			// The name input appears only on the last page, so the callback runs after the final
			// page and not before.
			Assert.Equal (i == pages.Length - 1, Find ("InputField") != null);
			Tap ("MainManager.BalloonMethodWithCallBack null true");
		}
		Assert.Equal (pages [pages.Length - 1], Text ("BalloonText"));
		// Each page turn plays balloonSE once: with 3 pages, there are 2 more sounds than before
		// the loop.
		Assert.Equal (sounds + pages.Length - 1, Played ("balloonSE"));
	}

	[Fact]
	public void StartButtonBringsOutTheBaby ()
	{
		Start ();
		Tap ("MainManager.PushRotateMainCameraWrap");
		Assert.Equal (1, Played ("startSE"));
		Wait (3);
		MainManager main = Get<MainManager> ();
		Assert.Equal ("赤ちゃん:のーまる", Text ("RealityText"));
		Assert.Equal ("Baby" + CurrentState.spiritNo + "(Clone)", main.babyPosition [0].transform.GetChild (0).name);
		Assert.True (main.babyPosition [0].GetComponent<Animator> ().GetBool ("MoveBabyMiniWrap"));
		Assert.True (Camera.main.GetComponentInParent<Animator> ().GetBool ("RotateMainCameraWrap"));
		Assert.Null (Find ("new-room"));
		Assert.Contains (CurrentState.startBabyText, ConstBalloon.BabyTalk.NORMAL);
		Assert.Equal (CurrentState.startBabyText [0] [0], Text ("BalloonText"));
	}

	[Fact]
	public void NameIsCheckedAndASpecialNameGetsItsJob ()
	{
		Start ();
		StartBaby ();
		// An empty name and a 31-character name are both refused; the field keeps the typed text
		// and stays open, and each refusal plays badSE.
		foreach (string wrong in new[]{ "", new string ('あ', 31) }) {
			Do ("type " + wrong);
			Tap ("MainManager.PushNameButton");
			Assert.Equal (wrong, Get<MainManager> ().inputField.text);
			Assert.NotNull (Find ("InputField"));
		}
		Assert.Equal (2, Played ("badSE"));
		Name ("勇者");
		Assert.Null (Find ("InputField"));
		Assert.True (CurrentState.specialName);
		// The name 勇者 counts as special, gives job 51, and sets the status hash to the hash of the
		// name.
		Assert.Equal (51, CurrentState.specialJobId);
		Assert.Equal (Hash ("勇者"), CurrentState.statusHash);
		Assert.Equal (new[]{ "体力", "ファンタジー", "個性" }, new[]{ Text ("StatusName1"), Text ("StatusName2"), Text ("StatusName3") });
	}

	[Fact]
	public void ChosenStatusesAreAddedAndTheRoadStarts ()
	{
		Start ();
		StartBaby ();
		Name ("けんた");
		string first = Text ("StatusName1");
		Tap ("SelectCanvasManager.PushChangeStatusButton 0");
		Assert.NotEqual (first, Text ("StatusName1"));
		// The five name and value pairs are read before the life begins. Each name must map back
		// to exactly one status key (Single throws otherwise), and that key's value must equal the
		// one shown.
		var shown = Enumerable.Range (1, 5).Select (i => (name: Text ("StatusName" + i), value: int.Parse (Text ("StatusValue" + i)))).ToList ();
		BeginLife ();
		foreach (var (name, value) in shown) {
			Assert.Equal (value, SentenceManager.StatusValue (SentenceManager.StatusKeys.Single (k => SentenceManager.ConvertStatusText (k) == name)));
		}
		Assert.Equal (shown.Select (s => s.name), CurrentState.addStatus);
		Assert.Null (Find ("MainUiCanvas"));
		Assert.Equal ("けんた", Text ("NameText"));
		Assert.Equal ("roadBGM", Find ("AudioSource").GetComponent<AudioSource> ().clip.name);
	}

	[Fact]
	public void LinesAreRevealedWithGainsAndTheNextButton ()
	{
		Start ();
		DataManager.LoadData.mustPushNextButton = true;
		StartBaby ();
		Name ("けんた");
		BeginLife ();
		StagingManager road = Get<StagingManager> ();
		Assert.Equal ("Lv0", Text ("LvText"));
		int lv = 0;
		for (int line = 0; line < 2; line++) {
			Until (() => Find ("NextButton") != null);
			Assert.Equal (road.scenarios [line], Text ("SubtitleText"));
			Wait (2);
			// Substring(2) drops the "Lv" prefix, so "Lv12" reads as 12. The level must rise
			// strictly during each revealed line.
			Assert.True (int.Parse (Text ("LvText").Substring (2)) > lv);
			lv = int.Parse (Text ("LvText").Substring (2));
			Tap ("StagingManager.PushButton");
			Assert.Null (Find ("NextButton"));
		}
		Assert.True (Played ("popUpStatusSE1") >= 2);
	}

	[Fact]
	public void ChallengeAnswerTakesItsRoute ()
	{
		StagingManager road = ToChallenge ("けんた");
		Assert.Equal ("挑戦", Text ("middle2ChallengeText(Clone)"));
		Assert.Contains (Text ("SorF_Button1"), ConstBalloon.Fight.TEXT);
		string job = CurrentState.currentJob;
		Tap ("StagingManager.PushRestartButton");
		// Whether the challenge succeeded is read from the new job's prefix; the following asserts
		// then require the job to carry one of the two prefixes.
		bool good = CurrentState.currentJob == CurrentState.currentPreJobGood + job;
		Assert.Equal ((good ? CurrentState.currentPreJobGood : CurrentState.currentPreJobBad) + job, CurrentState.currentJob);
		Assert.Null (Find ("SorF_Button0"));
		Assert.Equal (1, Played (good ? "challengeSE2" : "challengeSE3"));
		Assert.Contains ("middle2ChallengeText(Clone)/Text: " + (good ? "成功" : "失敗"), Commands.Show ());
		// A success continues the road at scenario 2 and a failure at scenario 5.
		Until (() => Text ("SubtitleText") == road.scenarios [good ? 2 : 5]);
	}

	[Fact]
	public void RefusedLifePlaysAgainFromTheStart ()
	{
		StagingManager road = ToChallenge ("はなこ");
		Tap ("StagingManager.PushFaildRestartButton");
		Until (() => CurrentState.strongNewGameCount == 1);
		Assert.Contains ("specialOneMoreText(Clone)/Text (5): ぜんぶもどる", Commands.Show ());
		Until (() => CurrentState.statusHash == Hash ("強はなこ1回回"));
		Until (() => Text ("SubtitleText") == road.scenarios [0]);
		Until (() => Find ("SorF_Button0") != null);
		ToResult ("PushFaildRestartButton");
		// After one refused life the result shows a return count of 1.
		Assert.Equal ("1ﾘﾀｰﾝ", Text ("VerTextOnStrngNewGame"));
	}

	[Fact]
	public void ResultScoresTheLifeAndShowsItsTrophiesOneByOne ()
	{
		Start (() => DataManager.LoadData4.babyRankUp = 3);
		StartBaby ();
		Name ("勇者");
		string hash = CurrentState.statusHash;
		BeginLife ();
		ToResult ();
		// DecidePopulation: Lv over 200 (to 300) adds 100, 50 or 0 to the rate by ran1.
		Assert.InRange (Lv, 201, 300);
		// Worked example: Lv 250, hash digit 3 and a bonus of 50 give 250 × 250 × (3 + 1 + 50) =
		// 3,375,000.
		long score = (long)Lv * Lv * (hash [5] - '0' + 1 + new[]{ 100, 50, 0 } [int.Parse (hash.Substring (8, 4)) / 13 % 3]);
		Assert.Equal (ResultManager.ConvertPopulationText (score), Text ("TotalScore"));
		Assert.Equal ("A", Text ("RankText"));
		Assert.Null (Find ("VerTextOnStrngNewGame"));
		Assert.Equal ("勇者の人生", Text ("ResultNameText"));
		Assert.Equal (new[]{ "職業「勇者」を達成", "1,000円以上の人生を送った", "10万円以上の人生を送った" }, Trophies);
		GameData data = DataManager.LoadData;
		Assert.Equal (score, data.TotalWorldPlus);
		// Adds every long field whose name ends in "World"; the sum may fall up to 25 below the
		// score but never above it.
		Assert.InRange (typeof(GameData).GetFields ().Where (f => f.Name.EndsWith ("World")).Sum (f => (long)f.GetValue (data)), score - 25, score);
		Assert.Equal ("勇者", data.LogInfo1 [1]);
		Assert.Equal ("勇者", data.TrophyInfo3 [1]);
	}

	[Fact]
	public void ClosingAtTheTargetStartsTheNextSectionUpToNine ()
	{
		// 199,999 is one yen short of the section 1 target, so one life reaches it and closing
		// moves the game to section 2.
		Start (() => DataManager.LoadData.TotalWorldPlus = 199999);
		Life ("けんた");
		Close ();
		string[] talk = ConstBalloon.NextGameTalk.Talk [0];
		Assert.Equal (talk [0], Text ("BalloonText"));
		Pages (talk.Length);
		Wait (3);
		Assert.Equal (2, DataManager.LoadData.GameSection);
		Assert.Equal (10000000, DataManager.LoadData.TargetMoney);
		Assert.StartsWith ("次の目標\u00A01000万円", Text ("AchievementPanel"));
		DataManager.LoadData.GameSection = 9;
		// In section 9, even with the total at the target, closing keeps section 9 and returns to
		// the main screen instead of giving more talk.
		DataManager.LoadData.TotalWorldPlus = DataManager.LoadData.TargetMoney = 7770000000000000000;
		Life ("けんた");
		Close ();
		Assert.Equal (9, DataManager.LoadData.GameSection);
		Assert.NotNull (Find ("StartButton"));
		Assert.Contains (Text ("BalloonText"), ConstBalloon.StartDisplayTalk.Talk);
	}

	[Fact]
	public void ShareTweetsAScreenshotWithTheDailyBonus ()
	{
		Start ();
		Life ("けんた");
		// The share banner shows 3 uses left for the day; one tweet leaves 2 and raises the next
		// baby's rank by one.
		Assert.Equal ("twitterシェアで\n次の赤ちゃんの\nレア度1UP!(残3回 / 日)", Text ("rareUp"));
		Tap ("MainManager.PushTwitterShareButton");
		Wait (2);
		Assert.Equal (1, Printed ("[Twitter] 赤ちゃんに'けんた'って名前付けたら"));
		Assert.True (File.Exists (Path.Combine (Folder, "ScreenShot.png")));
		Assert.Equal (2, DataManager.LoadData4.twitterShareBonusCount);
		Assert.Equal (1, CurrentState.babyRankUp);
		Assert.Null (Find ("rareUp"));
		Assert.Equal ("つぎの赤ちゃんのRealityが1up!", Text ("AlertBlackBack"));
		Tap ("MainManager.PushOtherShareButton");
		Wait (2);
		Assert.Equal (1, Printed ("[Share] 赤ちゃんに'けんた'って名前付けたら"));
		Assert.NotNull (Find ("ResultOkButton"));
		// The bonus is saved, so the next baby still gets it after a restart.
		Relaunch ();
		Wait (1);
		Assert.EndsWith ("(1up!)", Get<MainManager> ().realityText.text);
	}

	[Fact]
	public void RewardedVideoOnTheThirdResultKeepsItsBonus ()
	{
		Start (() => {
			// With the count at 2 this life's result is the third, which offers the rewarded
			// video; OnReview = 1 keeps the review panel from showing.
			DataManager.LoadData.AdsInterstitialCount = 2;
			DataManager.LoadData4.OnReview = 1;
		});
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		Life ("けんた");
		Assert.NotNull (Find ("AdMoviePanelWrap"));
		bool special = Text ("AdMoviePanelText").Contains ("特別な赤ちゃん");
		Tap ("ResultManager.PushWatchAdMovie");
		Wait (1.5f);
		Assert.Equal (1, Printed ("[UnityAds] Show rewardedVideo: Finished"));
		// A finished video gives the special bonus if the panel text mentions a special baby and
		// the rank up otherwise.
		Assert.Equal (special ? new[]{ 1, 0 } : new[]{ 0, 1 }, new[]{ CurrentState.babyRankSp, CurrentState.babyRankUp });
		Assert.StartsWith ("つぎの赤ちゃん", Text ("AlertBlackBack"));
		Assert.Null (Find ("AdMoviePanelWrap"));
	}

	[Fact]
	public void InterstitialOnTheFourthResultReviewOnTheFifth ()
	{
		// With the count at 3 this result is the fourth and shows an interstitial; the fifth shows
		// no second interstitial but the review prompt.
		Start (() => DataManager.LoadData.AdsInterstitialCount = 3);
		Life ("けんた");
		Wait (1.5f);
		Assert.Equal (1, Printed ("[GoogleAds] displayInterstitial"));
		Assert.Null (Find ("PreReviewPanel"));
		Close ();
		Life ("けんた");
		Wait (1.5f);
		Assert.Equal (1, Printed ("[GoogleAds] displayInterstitial"));
		Assert.NotNull (Find ("PreReviewPanel"));
		Tap ("ResultManager.PushEnjoy");
		Assert.NotNull (Find ("ReviewPanel"));
		Tap ("ResultManager.PushMoveReview");
		Assert.Null (Find ("ReviewPanel"));
		Assert.Equal (1, Printed ("[OpenURL] " + ConstBalloon.Game.APP_ARD_MARKET_URL));
		Assert.Equal (1, DataManager.LoadData4.OnReview);
		Assert.Equal (1, CurrentState.babyRankSp);
		// Completing the review sets OnReview, gives a special rank, and resets the ad count to 0;
		// the wait lets GameData4.xml be saved.
		Assert.Equal (0, DataManager.LoadData.AdsInterstitialCount);
		Wait (1.5f);
		Assert.Contains ("<babyRankSp>1<", File.ReadAllText (Path.Combine (Folder, "GameData4.xml")));
	}

	[Fact]
	public void RecordsPanelShowsTheWorldTotals ()
	{
		Start (() => {
			DataManager.LoadData.TotalWorldPlus = 50000;
			DataManager.LoadData.LiteratureWorld = 1234;
			DataManager.LoadData.FantasyWorld = 48766;
		});
		Tap ("RecordManager.Redisplay");
		// 50,000 of the 200,000 target is 25%, stored as 0.25 and shown with non-breaking spaces.
		Assert.Equal ("5万円\u00A0(目標の25%)", Text ("TotalWorldText"));
		Assert.Equal (0.25f, DataManager.LoadData.TotalWorldPercent);
		Assert.Equal ("家柄\u00A00円", Text ("StatusWorldText1"));
		Assert.Equal ("文学\u00A01234円", Text ("StatusWorldText5"));
		// 48,766 splits at four digits into 4万 and 8766円.
		Assert.Equal ("ファンタジー\u00A04万8766円", Text ("StatusWorldText25"));
	}

	[Fact]
	public void YenIsGroupedByFourDigits ()
	{
		// The full form splits yen into four-digit groups named 万, 億, 兆 and 京, dropping zero
		// groups and leading zeros: 10050 gives 1万50円. The short form keeps only the highest
		// group. long.MaxValue splits into 922, 3372, 0368, 5477 and 5807, so the 0368 group
		// prints as 368.
		foreach (var (yen, full, top) in new (long, string, string)[] {
			(0, "0円", "0円"), (9999, "9999円", "9999円"), (10000, "1万円", "1万円"), (10050, "1万50円", "1万円"),
			(100000001, "1億1円", "1億円"), (123450000, "1億2345万円", "1億円"),
			(1234567890123, "1兆2345億6789万123円", "1兆円"), (10000000000000000, "1京円", "1京円"),
			(long.MaxValue, "922京3372兆368億5477万5807円", "922京円")
		}) {
			Assert.Equal (full, ResultManager.ConvertPopulationText (yen));
			Assert.Equal (top, ResultManager.ConvertPopulationText2 (yen));
		}
	}
}
