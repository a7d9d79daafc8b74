/*
 * Builds the two scenes by hand, once Register has handed each builder to SceneManager under its
 * scene name. A builder first sets the shared font, which every Label reads. It then makes roots
 * through Root, which leaves each one inactive and queues those meant to start on, and hangs
 * children, components and placeholder assets off them, writing each into the managers' inspector
 * fields. Its last step, ActivateRoots, switches the queued roots on in creation order and empties
 * the queue for the next build. Roots made with active false, and prefabs, stay off until the
 * game's scripts use them.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using NendUnityPlugin.AD.Native;

/// <summary>
/// The scenes "Main" and "Road" as the Unity editor would have saved them: each object that the
/// scripts find by name, tag or path, with every inspector field set. Prefabs and art are blank
/// placeholders, with a Text child where the code reads one.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Shared by both builders and set at the top of each, so the Labels made during that build get
	/// it; Main also hands it to DataManager as azukiFont.
	/// </summary>
	static Font font;
	/// <summary>
	/// Roots are made inactive and turned on at the end of a build, in build order, so that each
	/// Awake sees its fields set, as when Unity loads a scene.
	/// </summary>
	static List<GameObject> toActivate = new List<GameObject> ();

	/// <summary>
	/// Commands.Launch calls this once, before it loads "Main"; these names are the ones that scene
	/// loads ask for.
	/// </summary>
	public static void Register()
	{
		SceneManager.RegisterBuilder ("Main", BuildMain);
		SceneManager.RegisterBuilder ("Road", BuildRoad);
	}

	static void BuildMain()
	{
		font = new Font ("azuki_s");

		// DataManager comes first, so its Awake loads the save before anything reads it.
		GameObject managerObject = Root ("MainManager");
		// This root is the first in toActivate, so it is switched on before every other root of
		// Main.
		DataManager dataManager = managerObject.AddComponent<DataManager> ();
		MainManager main = managerObject.AddComponent<MainManager> ();
		ResultManager result = managerObject.AddComponent<ResultManager> ();
		RecordManager record = managerObject.AddComponent<RecordManager> ();
		CollectionPanelManager collection = managerObject.AddComponent<CollectionPanelManager> ();
		// Set after the components are added but before ActivateRoots, which is why the roots are
		// kept inactive until the end.
		dataManager.azukiFont = font;

		GameObject audioObject = Root ("AudioSource");
		audioObject.AddComponent<AudioSource> ();
		// AudioManager's Awake fetches this AudioSource; both components are on the object before
		// it is switched on, and the same AudioManager is wired into MainManager.
		AudioManager audio = main.audioManager = audioObject.AddComponent<AudioManager> ();
		audio.mainBGM = new AudioClip ("mainBGM");
		audio.roadBGM = new AudioClip ("roadBGM");
		audio.startSE = new AudioClip ("startSE");
		audio.nameOKSE = new AudioClip ("nameOKSE");
		audio.buttonOKSE = new AudioClip ("buttonOKSE");
		audio.balloonSE = new AudioClip ("balloonSE");
		audio.badSE = new AudioClip ("badSE");
		audio.alertPanelSE = new AudioClip ("alertPanelSE");
		audio.getTrophySE = new AudioClip ("getTrophySE");
		// Clips numbers its names from 1, so this array holds "whiteOutSE1" and "whiteOutSE2";
		// AudioManager.WhiteOut(2) plays the second, and any n outside 1 to the count given here
		// throws IndexOutOfRangeException.
		audio.whiteOutSE = Clips ("whiteOutSE", 2);
		audio.resultSE = Clips ("resultSE", 2);
		audio.challengeSE = Clips ("challengeSE", 3);
		audio.stagingSE = Clips ("stagingSE", 5);
		audio.strongNewGameSE = Clips ("strongNewGameSE", 2);
		audio.popUpStatusSE = Clips ("popUpStatusSE", 1);

		main.effectCanvas = MakeCanvas ("EffectCanvas");
		main.effectPanel = Child (main.effectCanvas.transform, "EffectPanel", 1080, 1920);
		main.effectPanel.AddComponent<Image> ();

		// The main screen, also holding the name input and the record panel.
		Canvas ui = main.mainUiCanvas = MakeCanvas ("MainUiCanvas");
		// Panels and buttons hung from the main canvas default to 200 by 200 and start active, so
		// they show as soon as the canvas root is switched on.
		main.achievementPanel = Child (ui.transform, "AchievementPanel", 1000, 120).AddComponent<Image> ();
		Label (main.achievementPanel.transform, "Text");
		main.historyBtn = Child (ui.transform, "HistoryButton").AddComponent<Image> ();
		main.recordBtn = Child (ui.transform, "RecordButton").AddComponent<Image> ();
		main.goalBtn = Child (ui.transform, "GoalButton").AddComponent<Image> ();
		main.trophyBtn = Child (ui.transform, "TrophyButton").AddComponent<Image> ();
		main.configBtn = Child (ui.transform, "ConfigButton");
		main.startButton = Child (ui.transform, "StartButton");
		main.realityText = Label (ui.transform, "RealityText");
		// The name input and its OK button start hidden; Show lists "[InputField]" and "[NameOK]"
		// only once a script turns them on.
		main.inputField = Child (ui.transform, "InputField", 900, 160, false).AddComponent<InputField> ();
		main.nameOK = Child (ui.transform, "NameOK", 300, 160, false);
		Transform recordPanel = Child (ui.transform, "RecordPanel", 1080, 1920).transform;
		record.totalWorldText = Label (recordPanel, "TotalWorldText");
		// Twenty-five labels, StatusWorldText1 to StatusWorldText25, index i holding number i + 1.
		record.statusWorldTexts = new Text[25];
		for (int i = 0; i < 25; i++) {
			record.statusWorldTexts [i] = Label (recordPanel, "StatusWorldText" + (i + 1), 400, 60);
		}

		// The result screen and ResultManager's fields.
		Canvas resultCanvas = main.resultCanvas = result.resultCanvas = MakeCanvas ("ResultCanvas", false);
		main.resultNameText = Label (resultCanvas.transform, "ResultNameText");
		main.resultMainText = Label (resultCanvas.transform, "ResultMainText", 1000, 800);
		main.populationText = Label (resultCanvas.transform, "PopulationText");
		result.totalScore = Label (resultCanvas.transform, "TotalScore", 1000, 200);
		result.totalScore.gameObject.AddComponent<Animator> ();
		result.rankText = Label (resultCanvas.transform, "RankText", 400, 400);
		result.resultTwitterShareButton = Child (resultCanvas.transform, "ResultTwitterShareButton", 300, 160, false);
		// Show prints the Text under "rareUp" as "rareUp/Text", because Name puts the parent's
		// name in front of a child whose name starts with "Text".
		Label (Child (result.resultTwitterShareButton.transform, "rareUp", 400, 300).transform, "Text", 400, 300);
		result.resultOtherShareButton = Child (resultCanvas.transform, "ResultOtherShareButton", 300, 160, false);
		result.resultOkButton = Child (resultCanvas.transform, "ResultOkButton", 300, 160, false);
		result.VerTextOnStrngNewGame = Child (resultCanvas.transform, "VerTextOnStrngNewGame", 400, 120, false);
		Label (result.VerTextOnStrngNewGame.transform, "Text", 400, 120);
		result.adMoviePanelWrap = Child (resultCanvas.transform, "AdMoviePanelWrap", 1000, 800, false);
		result.adMoviePanelText = Label (result.adMoviePanelWrap.transform, "AdMoviePanelText", 900, 300);
		result.adMoviePanelOnButtonText = Label (Child (result.adMoviePanelWrap.transform, "OnButton").transform, "Text", 400, 120);
		result.adMoviePanelOffButtonText = Label (Child (result.adMoviePanelWrap.transform, "OffButton").transform, "Text", 400, 120);
		result.preReviewPanel = Child (resultCanvas.transform, "PreReviewPanel", 1000, 800, false);
		result.reviewPanel = Child (resultCanvas.transform, "ReviewPanel", 1000, 800, false);
		result.contactPanel = Child (resultCanvas.transform, "ContactPanel", 1000, 800, false);
		result.jobPanel = Child (resultCanvas.transform, "JobPanel", 270, 380, false);
		result.jobPanelCircle = Child (result.jobPanel.transform, "JobPanelCircle", 200, 200);
		// Prefabs are neither queued nor activated here; each gets just the components and
		// children that its copies are read for.
		result.movingScore = Engine.Prefab ("MovingScore");
		Size (result.movingScore, 1000, 300);
		result.movingScore.AddComponent<Text> ().font = font;
		result.movingScore.AddComponent<Animator> ();
		result.blackBackOnResult = Engine.Prefab ("BlackBackOnResult");
		Label (result.blackBackOnResult.transform, "TrophyText", 800, 200);
		Label (result.blackBackOnResult.transform, "Text", 900, 200);

		// CreateTrophyPanel finds "NameText" and "Icon" in each copy with Transform.Find, so
		// renaming either child here breaks that lookup.
		GameObject trophyPanel = collection.trophyPanel = Engine.Prefab ("TrophyPanel");
		Size (trophyPanel, 270, 380);
		trophyPanel.AddComponent<Image> ();
		trophyPanel.AddComponent<Animator> ();
		Child (trophyPanel.transform, "Icon", 200, 200).AddComponent<Image> ();
		Label (trophyPanel.transform, "NameText", 270, 100);

		main.balloonCanvas = MakeCanvas ("BalloonCanvas");
		GameObject balloon = Child (main.balloonCanvas.transform, "Balloon", 1000, 500);
		balloon.AddComponent<Animator> ();
		main.balloonText = Label (balloon.transform, "BalloonText", 900, 400);
		main.balloonSankaku = Child (balloon.transform, "BalloonSankaku", 60, 60).AddComponent<Image> ();

		// Only the Canvas is kept; the panel is inactive, has no children, and Show names it
		// "[StartConfigPanel]" once a script turns it on.
		main.startConfigPanel = MakeCanvas ("StartConfigPanel", false);

		// Built by hand rather than with MakeCanvas because the GameObject itself is needed to add
		// SelectCanvasManager; like MakeCanvas with false, it starts inactive and unqueued.
		GameObject select = Root ("SelectCanvas", false);
		select.AddComponent<Canvas> ();
		Size (select, 1080, 1920);
		SelectCanvasManager selectManager = main.selectCanvasManager = select.AddComponent<SelectCanvasManager> ();
		selectManager.statusNameTexts = new Text[5];
		selectManager.statusValueTexts = new Text[5];
		for (int i = 0; i < 5; i++) {
			// Numbered from 1: index i holds StatusName(i + 1) and StatusValue(i + 1), so
			// StatusName1 to StatusName5.
			selectManager.statusNameTexts [i] = Label (select.transform, "StatusName" + (i + 1), 600, 160);
			selectManager.statusValueTexts [i] = Label (select.transform, "StatusValue" + (i + 1), 300, 160);
		}

		main.effectCanvasRelateBaby = MakeCanvas ("EffectCanvasRelateBaby");
		main.effectPanelRelateBaby = Child (main.effectCanvasRelateBaby.transform, "Panel", 1080, 1920);
		main.effectPanelRelateBaby.AddComponent<Image> ();

		// All three lights start at intensity 1.
		main.PointLight = MakeLight ("PointLight", 1f);
		main.PointLightNearTable = MakeLight ("PointLightNearTable", 1f);
		main.DirectionalLight = MakeLight ("DirectionalLight", 1f);

		// The main camera turns inside its wrap, which has the animator.
		GameObject cameraWrap = Root ("MainCameraWrap");
		cameraWrap.AddComponent<Animator> ();
		// The camera is a child, not a root, so it is switched on along with its wrap; its
		// "MainCamera" tag is what tag lookups find.
		GameObject mainCamera = Child (cameraWrap.transform, "Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera> ();
		mainCamera.AddComponent<Antialiasing> ();
		GameObject subCamera = Root ("SubCamera");
		subCamera.tag = "SubCamera";
		subCamera.AddComponent<Camera> ();
		subCamera.AddComponent<FlareLayer> ();
		subCamera.AddComponent<GUILayer> ();
		subCamera.AddComponent<Antialiasing> ();

		// An empty root kept only for its name.
		Root ("new-room");

		// The ad frame: the reward panel and the native ad view sit under the mask.
		Canvas nendCanvas = MakeCanvas ("NendAdCanvas");
		// The frame starts inactive, so the mask and everything under it stay off until the frame
		// is enabled, even though the mask itself is made active.
		GameObject mask = Child (Child (nendCanvas.transform, "NendAdFlame", 1000, 300, false).transform, "NendAdMask", 1000, 300);
		mask.tag = "NendAdMask";
		Transform rewardPanel = Child (mask.transform, "rewardPanel", 1000, 300, false).transform;
		GameObject rewardImage = Child (rewardPanel, "Image", 300, 300);
		rewardImage.AddComponent<Image> ();
		rewardImage.AddComponent<Animator> ();
		Label (rewardPanel, "PRText", 200, 100);
		Label (rewardPanel, "PromotionNameText", 600, 100);
		// The native view and the reward panel both start inactive under the active mask.
		Child (mask.transform, "NendAdView", 1000, 300, false).AddComponent<NendAdNativeView> ();
		GameObject nendAd = Child (nendCanvas.transform, "NendAd");
		nendAd.tag = "NendAd";
		nendAd.AddComponent<NendAdNative> ();

		// MainManager keeps these roots with DontDestroyOnLoad and puts a baby under each.
		main.babyPosition = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			main.babyPosition [i] = Root ("BabyPosition" + (i + 1));
			main.babyPosition [i].AddComponent<Animator> ();
		}
		main.babyObjects = new GameObject[20];
		for (int i = 0; i < 20; i++) {
			// Prefab names follow the array index: Baby0 to Baby19.
			main.babyObjects [i] = Engine.Prefab ("Baby" + i);
		}
		main.specialBabyObjects = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			// Special babies carry on the numbering: index 0 is "SpecialBaby20", index 4 is
			// "SpecialBaby24".
			main.specialBabyObjects [i] = Engine.Prefab ("SpecialBaby" + (i + 20));
		}

		GameObject alert = Engine.Prefab ("AlertPanel");
		Size (alert, 1080, 1920);
		main.AlertPanel = alert.AddComponent<Canvas> ();
		GameObject alertBack = Child (alert.transform, "AlertBlackBack", 1000, 600);
		Label (alertBack.transform, "Text", 900, 200);
		Label (alertBack.transform, "CongratulationsText", 900, 200);

		// Must stay the last step, so that every field above is set before any queued root wakes.
		ActivateRoots ();
	}

	static void BuildRoad()
	{
		// Set again for this build, since the Labels below read the shared field.
		font = new Font ("azuki_s");

		// StagingManager comes first: SentenceManager's Start hands it the story.
		GameObject road = Root ("Road");
		// Both managers share the "Road" root and are switched on with it.
		StagingManager staging = road.AddComponent<StagingManager> ();
		road.AddComponent<SentenceManager> ();

		Canvas canvas = staging.testCanvas = MakeCanvas ("TestCanvas");
		staging.nameText = Label (canvas.transform, "NameText");
		staging.lvText = Label (canvas.transform, "LvText", 600, 160);
		Text subtitle = Label (canvas.transform, "SubtitleText", 1000, 600);
		// subtitleText is not public, so it is set through reflection; if the field is renamed,
		// GetField returns null and the SetValue call throws NullReferenceException.
		typeof(StagingManager).GetField ("subtitleText", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (staging, subtitle);
		staging.SorF_Button = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Two buttons, SorF_Button0 and SorF_Button1, each with a "Text" child.
			staging.SorF_Button [i] = Child (canvas.transform, "SorF_Button" + i, 450, 200);
			Label (staging.SorF_Button [i].transform, "Text", 450, 200);
		}
		staging.nextButton = Child (canvas.transform, "NextButton", 300, 160);
		staging.statusTextParent = MakeCanvas ("StatusTextCanvas");
		staging.effectPanel = Child (MakeCanvas ("EffectCanvas").transform, "EffectPanel", 1080, 1920);
		staging.effectPanel.AddComponent<Image> ();

		// The staging prefabs all carry the tag that the clean-up at each new line looks for.
		staging.chrParent = StagingPrefab ("chrParent");
		Child (staging.chrParent.transform, "test_car_base2_big");
		staging.specialOneMoreText = StagingPrefab ("specialOneMoreText");
		for (int i = 1; i <= 5; i++) {
			// Children are named "Text (1)" to "Text (5)".
			Label (staging.specialOneMoreText.transform, "Text (" + i + ")", 200, 200);
		}
		// Every other prefab field: a blank prefab with a Text child.
		foreach (FieldInfo field in typeof(StagingManager).GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			// Only single GameObject fields that are still null get filled, so the objects
			// assigned above and GameObject[] fields such as SorF_Button are left alone; this loop
			// therefore has to run after those assignments.
			if (field.FieldType == typeof(GameObject) && field.GetValue (staging) == null) {
				// The prefab takes the field's name, so a field named X gets a tagged prefab "X",
				// 800 by 300, with a "Text" child.
				GameObject prefab = StagingPrefab (field.Name);
				Size (prefab, 800, 300);
				Label (prefab.transform, "Text", 800, 300);
				field.SetValue (staging, prefab);
			}
		}

		ActivateRoots ();
	}

	/// <summary>
	/// Every root is made inactive at once; active only decides whether ActivateRoots turns it on
	/// later, so a root made with false stays off until a script enables it.
	/// </summary>
	static GameObject Root(string name, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		if (active) {
			toActivate.Add (go);
		}
		return go;
	}

	/// <summary>
	/// Clearing the queue keeps the next build from switching the previous scene's roots on again.
	/// </summary>
	static void ActivateRoots()
	{
		foreach (GameObject go in toActivate) {
			go.SetActive (true);
		}
		toActivate.Clear ();
	}

	/// <summary>
	/// Every prefab made this way carries the "StagingObj" tag.
	/// </summary>
	static GameObject StagingPrefab(string name)
	{
		GameObject prefab = Engine.Prefab (name);
		prefab.tag = "StagingObj";
		return prefab;
	}

	/// <summary>
	/// A full-screen 1080 by 1920 root with a Canvas; callers reach its GameObject through the
	/// returned Canvas.
	/// </summary>
	static Canvas MakeCanvas(string name, bool active = true)
	{
		GameObject go = Root (name, active);
		Size (go, 1080, 1920);
		return go.AddComponent<Canvas> ();
	}

	static Light MakeLight(string name, float intensity)
	{
		Light light = Root (name).AddComponent<Light> ();
		light.intensity = intensity;
		return light;
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values rather than its world ones; its own
	/// active flag is set, but it is active in hierarchy only once every parent is.
	/// </summary>
	static GameObject Child(Transform parent, string name, float width = 200, float height = 200, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent, false);
		Size (go, width, height);
		go.SetActive (active);
		return go;
	}

	/// <summary>
	/// Labels are always made active and take the current font, so font must be set before the
	/// first call in a build.
	/// </summary>
	static Text Label(Transform parent, string name, float width = 900, float height = 160)
	{
		Text text = Child (parent, name, width, height).AddComponent<Text> ();
		text.font = font;
		return text;
	}

	/// <summary>
	/// Sets the RectTransform's sizeDelta, width then height, in canvas units.
	/// </summary>
	static void Size(GameObject go, float width, float height)
	{
		go.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
	}

	/// <summary>
	/// Names run from 1: Clips("resultSE", 2) gives "resultSE1" and "resultSE2".
	/// </summary>
	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) {
			clips [i] = new AudioClip (name + (i + 1));
		}
		return clips;
	}
}
