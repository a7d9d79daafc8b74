/*
 * Runs the game's central loop across scene loads: it sets up the main screen and its baby
 * line-up, plays the transition into the "Road" scene, and then scores and records the finished
 * life when "Main" is loaded again. A single persistent instance is kept through the static flag
 * and DontDestroyOnLoad, and any duplicate created by a reload removes itself. Player progress
 * moves through the shared static CurrentState and the saved DataManager.LoadData* records, and
 * state in one holds until a later step consumes it (rarity bonuses, the special-name talk, the
 * hash). Dialogue uses a queue of balloon sentences, and a callback fires after the last sentence.
 * Screen changes pair a tween of the effect panel from 0 to -2W before the change with a tween
 * from -2W to -4W after it, where W is the screen width.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Anz.Utils;
using NendUnityPlugin.AD;
using NendUnityPlugin.AD.Native;
using NendUnityPlugin.Common;
using SWorker;

public class MainManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to reach Start. Any instance that starts later sees true and
	/// destroys itself and its referenced objects, so one set persists.
	/// </summary>
	public static bool created = false;
	public float animatePanelTime = 0.5f;
	public float waitPanelTime = 1.0f;
	public AudioManager audioManager;
	public SelectCanvasManager selectCanvasManager;
	public GameObject startButton;
	public GameObject nameOK;
	public InputField inputField;
	public Canvas balloonCanvas;
	public Text balloonText;
	public Image balloonSankaku;
	/// <summary>
	/// Sentences queued for the balloon, consumed front to back by BalloonMethodWithCallBack. The
	/// counter holds how many remain, so the next index is Length minus the counter.
	/// </summary>
	private string[] BalloonNextSentenceBox;
	private int BalloonNextSentenceBoxCount;
	public Canvas effectCanvas;
	public GameObject effectPanel;
	private RectTransform effectPanelRectTransform;
	public Canvas effectCanvasRelateBaby;
	public GameObject effectPanelRelateBaby;
	private RectTransform effectPanelRelateBabyRectTransform;
	public Light PointLight;
	public Light PointLightNearTable;
	public Light DirectionalLight;
	public Canvas mainUiCanvas;
	public Image achievementPanel;
	public Image historyBtn;
	public Image recordBtn;
	public Image goalBtn;
	public Image trophyBtn;
	public GameObject configBtn;
	public Canvas resultCanvas;
	public Text resultNameText;
	public Text resultMainText;
	public Text populationText;
	public GameObject[] babyObjects;
	public GameObject[] specialBabyObjects;
	public GameObject[] babyPosition;
	public Canvas startConfigPanel;
	public Text realityText;
	/// <summary>
	/// Loaded in StartMethod and indexed 0 to 6 by StartRandomBalloon. The folder must hold at
	/// least seven sprites, or the reward branches throw.
	/// </summary>
	private Sprite[] rewardPanelImage;
	public Canvas AlertPanel;

	/// <summary>
	/// Runs once the balloon's last queued sentence has been shown. Each dialogue step assigns a
	/// new value here before it starts its sentences.
	/// </summary>
	private event Action BalloonCallBackMethod;
	/// <summary>
	/// Set by CreateBabyObjects to destroy the five babies it spawned. It is invoked during the
	/// move to the "Road" scene.
	/// </summary>
	private event Action destoryBabyCallBackMethod;
	/// <summary>
	/// Holds the reward that a tap on the reward panel grants. PushRewordPanel runs it once and
	/// clears it.
	/// </summary>
	private event Action PushRewardPanelCallBackMethod;

	/// <summary>
	/// The effect panel transforms are cached first because every later tween writes to them, and
	/// that includes a duplicate's own Start before it destroys itself.
	/// </summary>
	void Start()
	{
		effectPanelRectTransform = effectPanel.GetComponent<RectTransform> ();
		effectPanelRelateBabyRectTransform = effectPanelRelateBaby.GetComponent<RectTransform> ();

		// On the first run, this object and its referenced canvases, managers and the five baby
		// slots are kept across scene loads. When "Main" loads again, its fresh copies take the
		// else branch and are destroyed, so the kept ones stay in use.
		if (!created) {
			audioManager.StartMainBGM ();
			DontDestroyOnLoad (gameObject);
			DontDestroyOnLoad (effectCanvas);
			DontDestroyOnLoad (audioManager);
			DontDestroyOnLoad (mainUiCanvas);
			DontDestroyOnLoad (selectCanvasManager);
			DontDestroyOnLoad (resultCanvas);
			DontDestroyOnLoad (balloonCanvas);
			for (int i = 0; i < 5; i++) {
				DontDestroyOnLoad (babyPosition [i]);
			}
			created = true;
			// Section 0 means no game has started yet. Only the start config panel is shown, and
			// its buttons lead to PushSizeButtonCommonMethod, then NewGameStart.
			if (DataManager.LoadData.GameSection == 0) {
				mainUiCanvas.gameObject.SetActive (false);
				inputField.gameObject.SetActive (false);
				selectCanvasManager.gameObject.SetActive (false);
				resultCanvas.gameObject.SetActive (false);
				balloonCanvas.gameObject.SetActive (false);
				startConfigPanel.gameObject.SetActive (true);
			} else {
				StartMethod ();
				StartCoroutine (StartRandomBalloon (0.25f));
			}
		} else {
			Destroy (effectCanvas.gameObject);
			Destroy (audioManager.gameObject);
			Destroy (mainUiCanvas.gameObject);
			Destroy (selectCanvasManager.gameObject);
			Destroy (resultCanvas.gameObject);
			Destroy (balloonCanvas.gameObject);
			for (int i = 0; i < 5; i++) {
				Destroy (babyPosition [i]);
			}
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Puts the main screen in its idle state: it picks up persisted rarity bonuses, spawns a fresh
	/// baby line-up, shows the main buttons with goal progress, and turns off the sub camera. It is
	/// called at launch and when a new section starts.
	/// </summary>
	private void StartMethod(){
		rewardPanelImage = Resources.LoadAll<Sprite>("rewardPanelImage/");
		// Bonuses saved by an earlier session are copied into CurrentState so that
		// CreateBabyObjects can apply them. A special rank takes precedence over a rank-up, and
		// only one alert is shown.
		if (DataManager.LoadData4.babyRankSp > 0) {
			CurrentState.babyRankSp = DataManager.LoadData4.babyRankSp;
			GetComponent<MainManager> ().CreateAlertPanel (0.5f, "赤ちゃんが特別なタイプに変化!");
		} else if (DataManager.LoadData4.babyRankUp > 0) {
			CurrentState.babyRankUp = DataManager.LoadData4.babyRankUp;
			GetComponent<MainManager> ().CreateAlertPanel (1.0f);
		}
		realityText.gameObject.SetActive (false);
		CreateBabyObjects ();
		mainUiCanvas.gameObject.SetActive (true);
		achievementPanel.gameObject.SetActive (true);
		// Example: if TotalWorldPercent is 0.374, the label ends in "(37%)" after the value is
		// multiplied by 100 and rounded.
		achievementPanel.GetComponentInChildren<Text> ().text = "次の目標\u00A0" + ResultManager.ConvertPopulationText (DataManager.LoadData.TargetMoney) + "\u00A0(" + Mathf.Round (DataManager.LoadData.TotalWorldPercent * 100).ToString () + "%)";
		historyBtn.gameObject.SetActive (true);
		recordBtn.gameObject.SetActive (true);
		goalBtn.gameObject.SetActive (true);
		trophyBtn.gameObject.SetActive (true);
		configBtn.SetActive (true);
		inputField.gameObject.SetActive (false);
		selectCanvasManager.gameObject.SetActive (false);
		resultCanvas.gameObject.SetActive (false);

		// The sub camera stays off while on the main screen. PushRotateMainCameraWrap turns it
		// back on when a life begins.
		GameObject subCamera = GameObject.FindGameObjectWithTag ("SubCamera");
		(subCamera.GetComponent<Camera> ()).enabled = false;
		(subCamera.GetComponent<FlareLayer> ()).enabled = false;
		(subCamera.GetComponent<GUILayer> ()).enabled = false;
	}

	/// <summary>
	/// Prepares the main screen's ad or reward slot, then shows an opening balloon line after
	/// waitTime. It also resets the daily share bonus when the stored day-of-month differs from
	/// today's.
	/// </summary>
	IEnumerator StartRandomBalloon(float waitTime)
	{
		balloonSankaku.gameObject.SetActive (false);
		// Only the day of the month is compared. Example: a stored 14 and a current 15 reset the
		// share bonus count to 3, and the new day is then stored.
		if (DataManager.LoadData4.lastLogin - DateTime.Now.Day != 0) {
			DataManager.LoadData4.twitterShareBonusCount = 3;
		}
		DataManager.LoadData4.lastLogin = DateTime.Now.Day;
		// nend表示用のnative広告
		GameObject.Find("NendAdCanvas").transform.Find("NendAdFlame").gameObject.SetActive(true);
		// RS表示用native広告
		if(DataManager.LoadData4.OnReview == 1) {
			// This branch is entered with probability 0.2. Inside it, val sets the reward kind:
			// below 0.2 gives a special baby (4% overall), below 0.6 gives a rank-up (8% overall),
			// and the rest gives a fixed minimum rarity (8% overall).
			if (UnityEngine.Random.value > 0.8f) {
				// 20%くらいでRS
				GameObject rewardPanel = GameObject.FindGameObjectWithTag("NendAdMask").transform.Find("rewardPanel").gameObject;
				rewardPanel.SetActive(true);
				Image reward_panel_image = rewardPanel.transform.Find("Image").GetComponent<Image>();
				Text reward_panel_pr_text = rewardPanel.transform.Find("PRText").GetComponent<Text>();
				Text reward_panel_promotion_name_text = rewardPanel.transform.Find("PromotionNameText").GetComponent<Text>();
				float val = UnityEngine.Random.value;
				// Each branch only stores a closure in PushRewardPanelCallBackMethod. The reward
				// is applied when the player taps the panel, not when it is shown.
				if (val < 0.2f) {  // 20%の確率で特殊
					string upMainText;
					reward_panel_pr_text.text = "SP";
					if (UnityEngine.Random.value > 0.5f) {  // 50%男女ちゃん
						reward_panel_promotion_name_text.text = "せんしゃねこ";
						upMainText = "戦車に乗っているねこ";
						reward_panel_image.sprite = rewardPanelImage[5];
					} else {
						reward_panel_promotion_name_text.text = "りぼんちゃん";
						upMainText = "りぼんの女の子";
						reward_panel_image.sprite = rewardPanelImage[6];
					}
					// Setting babyRankSp to 1 makes the next CreateBabyObjects take the special
					// path and choose Neko or Ribon, unless babyRankUp is also set.
					PushRewardPanelCallBackMethod = () => {
						CurrentState.babyRankSp = 1;
						GetComponent<MainManager> ().CreateAlertPanel (0, "つぎの赤ちゃんが特別なタイプに変化!", upMainText);
					};
				} else if (val < 0.6f) {  // 非特殊 40%でUP
					string upMainText;
					reward_panel_pr_text.text = "UP";
					reward_panel_promotion_name_text.text = "れああっぷ！";
					if (UnityEngine.Random.value > 0.5f){  // 50%で>＜
						upMainText = "れああっぷ！";
						reward_panel_image.sprite = rewardPanelImage[0];
					} else {
						upMainText = "解錠！";
						reward_panel_image.sprite = rewardPanelImage[1];
					}
					// The rank-up adds to any bonus already pending, so it stacks with a share
					// bonus until the next line-up uses it.
					PushRewardPanelCallBackMethod = () => {
						CurrentState.babyRankUp += 1;
						GetComponent<MainManager> ().CreateAlertPanel (0, "つぎの赤ちゃんのRealityが1up!", upMainText);
					};
				} else {
				// 非特殊かつUp無し
					int fixRare;
					string uptext;
					string upMainText;
					val = UnityEngine.Random.value;
					// A new value is drawn here. Tiers are checked from highest to lowest and each
					// is gated by section. Example: val 0.9 in section 3 fails the SSR gate,
					// passes the SR check, and gives fixRare 2.
					if ((val > 0.85f) && (DataManager.LoadData.GameSection >= 4)) {
						reward_panel_pr_text.text = "SSR";
						reward_panel_promotion_name_text.text = "謎の赤ちゃん…";
						reward_panel_image.sprite = rewardPanelImage[2];
						uptext = "つぎの赤ちゃんが「SSれあ」以上に！";
						upMainText = "謎の赤ちゃん……！";
						fixRare = 3;
					} else if ((val > 0.55f) && (DataManager.LoadData.GameSection >= 3)) {
						reward_panel_pr_text.text = "SR";
						reward_panel_promotion_name_text.text = "たたずむ赤ちゃん";
						reward_panel_image.sprite = rewardPanelImage[3];
						uptext = "つぎの赤ちゃんが「Sれあ」以上に！";
						upMainText = "たたずむ赤ちゃん！";
						fixRare = 2;
					} else {
						reward_panel_pr_text.text = "Rare";
						reward_panel_promotion_name_text.text = "さすらいの赤ちゃん";
						reward_panel_image.sprite = rewardPanelImage[4];
						uptext = "つぎの赤ちゃんが「れあ」以上に！";
						upMainText = "さすらいの赤ちゃん！";
						fixRare = 1;
					}
					// fixRare works as a floor: CreateBabyObjects raises the drawn rarity up to
					// this value, then clears it.
					PushRewardPanelCallBackMethod = () => {
						CurrentState.babyFixRare = fixRare;
						GetComponent<MainManager> ().CreateAlertPanel (0, uptext, upMainText);
					};
				}
			} else {
				// An untapped reward from an earlier visit must not be granted by the placeholder.
				PushRewardPanelCallBackMethod = null;
				// 80%くらいでNend
				NendAdNativeView nativeAdView = GameObject.FindGameObjectWithTag ("NendAdMask").transform.Find ("NendAdView").GetComponent<NendAdNativeView> ();
				nativeAdView.gameObject.SetActive (true);

				// A view that already loaded renders straight away. Otherwise a load is requested,
				// and the coroutine shows a placeholder while it waits.
				if (nativeAdView.Loaded) {
					nativeAdView.RenderAd ();
				} else {
					NendAdNative nativeAd = GameObject.FindGameObjectWithTag ("NendAd").GetComponent<NendAdNative> ();
					nativeAd.LoadAd ();
					StartCoroutine (LoadNendAdCoroutine (nativeAdView));
				}
			}
		}else{
			// Outside the OnReview path, the reward panel is only an animated placeholder with
			// blank texts, and no reward closure is assigned here.
			GameObject rewardPanel = GameObject.FindGameObjectWithTag("NendAdMask").transform.Find("rewardPanel").gameObject;
			rewardPanel.SetActive(true);
			Animator reward_panel_animation = rewardPanel.transform.Find("Image").GetComponent<Animator>();
			Text reward_panel_pr_text = rewardPanel.transform.Find("PRText").GetComponent<Text>();
			Text reward_panel_promotion_name_text = rewardPanel.transform.Find("PromotionNameText").GetComponent<Text>();
			reward_panel_animation.enabled = true;
			reward_panel_pr_text.text = string.Empty;
			reward_panel_promotion_name_text.text = string.Empty;
		}
		balloonCanvas.gameObject.SetActive (false);
		yield return new WaitForSeconds (waitTime);
		balloonCanvas.gameObject.SetActive (true);
		// The priority is: the first-ever launch talk (saved at once so it shows only once), then
		// a pending special-name ending line (consumed on use), then a random line.
		if (!DataManager.LoadData2.InitialTalkFlag) {
			ChangeBalloonText (ConstBalloon.StartDisplayTalk.InitialTalk);
			DataManager.LoadData2.InitialTalkFlag = true;
			DataManager.SaveCurrentData ();
		} else if (CurrentState.specialNameTalk.Length > 0) {
			ChangeBalloonText (CurrentState.specialNameTalk);
			CurrentState.specialNameTalk = string.Empty;
		} else {
			// The upper bound is exclusive, so the index runs from 0 to 12 + GameSection. Example:
			// section 3 picks from 0 to 15, so Talk must hold at least 13 + the highest section
			// entries.
			int num = UnityEngine.Random.Range ( 0, 14 + DataManager.LoadData.GameSection - 1);
			ChangeBalloonText (ConstBalloon.StartDisplayTalk.Talk [num]);
		}
	}

	/// <summary>
	/// Runs only when a reward is pending. It applies the reward, clears it so a second tap grants
	/// nothing, and turns the panel back into the blank animated placeholder.
	/// </summary>
	public void PushRewordPanel(){
		if (PushRewardPanelCallBackMethod != null) {
			PushRewardPanelCallBackMethod ();
			PushRewardPanelCallBackMethod = null;
			GameObject rewardPanel = GameObject.FindGameObjectWithTag("NendAdMask").transform.Find("rewardPanel").gameObject;
			Animator reward_panel_animation = rewardPanel.transform.Find("Image").GetComponent<Animator>();
			Text reward_panel_pr_text = rewardPanel.transform.Find("PRText").GetComponent<Text>();
			Text reward_panel_promotion_name_text = rewardPanel.transform.Find("PromotionNameText").GetComponent<Text>();
			reward_panel_animation.enabled = true;
			reward_panel_pr_text.text = string.Empty;
			reward_panel_promotion_name_text.text = string.Empty;
		}
	}



	/// <summary>
	/// Keeps the animated placeholder visible while the native ad loads. It polls every 0.5 s for
	/// at most 120 polls (60 s), then swaps in the ad only if it loaded. On timeout the placeholder
	/// stays.
	/// </summary>
	private IEnumerator LoadNendAdCoroutine(NendAdNativeView nativeAdView)
	{
		GameObject rewardPanel = GameObject.FindGameObjectWithTag ("NendAdMask").transform.Find ("rewardPanel").gameObject;
		rewardPanel.SetActive (true);
		Animator reward_panel_animation = rewardPanel.transform.Find ("Image").GetComponent<Animator> ();
		Text reward_panel_pr_text = rewardPanel.transform.Find ("PRText").GetComponent<Text> ();
		Text reward_panel_promotion_name_text = rewardPanel.transform.Find ("PromotionNameText").GetComponent<Text> ();
		reward_panel_animation.enabled = true;
		reward_panel_pr_text.text = string.Empty;
		reward_panel_promotion_name_text.text = string.Empty;
		//　60秒待つ
		int count = 0;
		while (!nativeAdView.Loaded && count < 120) {
			yield return new WaitForSeconds(0.5f);
			count++;
		}
		if(nativeAdView.Loaded)
		{
			rewardPanel.SetActive (false);
			nativeAdView.RenderAd ();
		}
	}

	/**
      * 赤ちゃんオブジェクトの生成処理
      */
	private void CreateBabyObjects(int gameSection = -1)
	{
		// The persisted bonuses are cleared and saved before use, because they were already copied
		// into CurrentState by StartMethod or by a share. This keeps a restart from applying them
		// a second time.
		DataManager.LoadData4.babyRankSp = 0;
		DataManager.LoadData4.babyRankUp = 0;
		DataManager.SaveCurrentData ();
		// Spirit作成
		if (gameSection == -1) {
			// -1 means "use the saved section". Every call in this class relies on that default.
			gameSection = DataManager.LoadData.GameSection;
		}
		// The main baby slot's mini-move animation is reset so that
		// PushRotateMainCameraWrapCoroutine can trigger it again.
		babyPosition [0].GetComponent<Animator> ().SetBool("MoveBabyMiniWrap",false);
		// Special path: babyRankUp picks the family instead of raising a tier. 0 gives Neko or
		// Ribon, 1 gives Gao or Kuma, and 2 or more gives Nezumi. The directional light target is
		// set higher here than on the normal path.
		if (CurrentState.babyRankSp >= 1) {  // 特殊なら
			CurrentState.babyLight = 0.45f;
			if (CurrentState.babyRankUp == 0) {  // 2 or 3
				CurrentState.spirit = "Neko";
				if (UnityEngine.Random.value > 0.5f) { // 50%くらいでRibon
					CurrentState.spirit = "Ribon";
				}
			} else if (CurrentState.babyRankUp == 1) { // 4 or 5
				CurrentState.spirit = "Gao";
				if (UnityEngine.Random.value > 0.5f) { // 50%くらいでKuma
					CurrentState.spirit = "Kuma";
				}
			} else { // SX or Ex
				CurrentState.spirit = "Nezumi";
			}
		} else {  // 通常時
			CurrentState.babyLight = 0.15f;
			// Normal path: the rarity tier is drawn from the pity counters, raised to any fixed
			// floor, then lifted by the rank-up count. Example: a draw of 0 with floor 2 and
			// babyRankUp 1 gives 3, which is SSRare.
			int babyRare = this.ManagementRareProbability(gameSection);
			if (CurrentState.babyFixRare > 0) {
				if (babyRare < CurrentState.babyFixRare){
					babyRare = CurrentState.babyFixRare;
				}
				CurrentState.babyFixRare = 0;
			}
			babyRare += CurrentState.babyRankUp;
			// A tier of 7 or more falls through to God, so large rank-up stacks cap there.
			if (babyRare == 0) {
				CurrentState.spirit = "Normal";
			} else if (babyRare == 1) {
				CurrentState.spirit = "Rare";
			} else if (babyRare == 2) {
				CurrentState.spirit = "SRare";
			} else if (babyRare == 3) {
				CurrentState.spirit = "SSRare";
			} else if (babyRare == 4) {
				CurrentState.spirit = "SSSRare";
			} else if (babyRare == 5) {
				CurrentState.spirit = "ExRare";
			} else if (babyRare == 6) {
				CurrentState.spirit = "Demon";
			} else {
				CurrentState.spirit = "God";
			}
		}
		int num;
		// num is the baby prefab index that gets stored as spiritNo. 0 to 19 index babyObjects,
		// and 20 to 24 are the special types, indexed into specialBabyObjects as num - 20.
		// Random.Range with ints excludes its upper bound, so Normal draws from 0 to 7.
		switch (CurrentState.spirit) {
		case "Nezumi":
			num = 24;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.NezumiRare [0];
			realityText.text = "赤ちゃん:??++れあ(ねずみ)";
			break;
		case "Kuma":
			num = 23;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.KumaRare [0];
			realityText.text = "赤ちゃん:??+れあ(くま)";
			break;
		case "Gao":
			num = 22;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.GaoRare [0];
			realityText.text = "赤ちゃん:??+れあ(がお)";
			break;
		case "Ribon":
			num = 21;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.RibonRare [0];
			realityText.text = "赤ちゃん:??れあ(りぼん)";
			break;
		case "Neko":
			num = 20;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.NekoRare [0];
			realityText.text = "赤ちゃん:??れあ(ねこ)";
			break;
		case "God":
			num = 19;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.ExppRare [0];
			realityText.text = "赤ちゃん:Ex++(神)";
			break;
		case "Demon":
			num = 18;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.ExpRare [0];
			realityText.text = "赤ちゃん:Ex+(でびる)";
			break;
		case "ExRare":
			num = 17;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.ExRare [0];
			realityText.text = "赤ちゃん:Exれあ";
			break;
		case "SSSRare":
			num = 16;
			CurrentState.startBabyText = ConstBalloon.BabyTalk.SSSRare [0];
			realityText.text = "赤ちゃん:SSSれあ";
			break;
		case "SSRare":
			num = UnityEngine.Random.Range (14, 15);
			CurrentState.startBabyText = ConstBalloon.BabyTalk.SSRare [0];
			realityText.text = "赤ちゃん:SSれあ";
			break;
		case "SRare":
			num = UnityEngine.Random.Range (12, 13);
			CurrentState.startBabyText = ConstBalloon.BabyTalk.SRare [UnityEngine.Random.Range (0, 2)];
			realityText.text = "赤ちゃん:Sれあ";
			break;
		case "Rare":
			num = UnityEngine.Random.Range (9, 11);
			CurrentState.startBabyText = ConstBalloon.BabyTalk.Rare [UnityEngine.Random.Range (0, 4)];
			realityText.text = "赤ちゃん:れあ";
			break;
		default:
			num = UnityEngine.Random.Range (0, 8);
			CurrentState.startBabyText = ConstBalloon.BabyTalk.NORMAL [UnityEngine.Random.Range (0, 8)];
			realityText.text = "赤ちゃん:のーまる";
			break;
		}

		// The rank-up tag is added for both paths, and babyRankUp is cleared here so that the
		// bonus is used once.
		if (CurrentState.babyRankUp > 0) {
			realityText.text += "(" + CurrentState.babyRankUp.ToString () + "up!)";
			CurrentState.babyRankUp = 0;
		}
		CurrentState.spiritNo = num.ToString();

		// Spirit以外の赤ちゃん生成
		GameObject babyBirth1;
		// babyRankSp is still set at this point. It is reset only after the companion list is
		// built, so the special prefab array and the duplicate rule below both see it.
		if (CurrentState.babyRankSp >= 1) {
			babyBirth1 = Instantiate (specialBabyObjects [num - 20]);
		} else {
			babyBirth1 = Instantiate (babyObjects [num]);
		}
		babyBirth1.layer = LayerMask.NameToLayer ("Baby");
		babyBirth1.transform.SetParent (babyPosition [0].transform, false);


		// 最初の赤ちゃんと被らないようにList初期化
		List<int> rList;
		int rListCount;
		// The companion pool grows with the section. Example: sections 0 and 1 use prefabs 0 to 8,
		// and section 6 and later use 0 to 17. rListCount starts equal to the pool size.
		if (gameSection < 2) {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8
				};
			rListCount = 9;
		} else if (gameSection < 3) {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8,9,10,11
				};
			rListCount = 12;
		} else if (gameSection < 4) {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8,9,10,11,12,13
				};
			rListCount = 14;
		} else if (gameSection < 5) {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15
				};
			rListCount = 16;
		} else if (gameSection < 6) {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16
				};
			rListCount = 17;
		} else {
			rList = new List<int> ()
				{
					0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17
				};
			rListCount = 18;
		}

		/// スペシャル用生成 ///
		if (num <= 17) {
			// Because the pool holds 0..n-1 in order, removing at position num removes the value
			// num. This keeps companions from matching a normal main baby. A special baby or a num
			// outside the pool leaves the list whole.
			if (CurrentState.babyRankSp == 0 && rList.Count > num){
				rList.RemoveAt(num);
			}
		}
		CurrentState.babyRankSp = 0;
		/// スペシャル用生成 ///
		// もう一個生成
		rListCount -= 1;
		// Four companions are drawn without replacement into slots 1 to 4. Each draw shrinks the
		// upper bound and removes the pick, so no two companions repeat. Example: a pool of 9 with
		// num removed leaves 8, then 7, 6 and 5 choices.
		int randomIndex = UnityEngine.Random.Range (0, rListCount);
		GameObject babyBirth2 = Instantiate (babyObjects [rList[randomIndex]]);
		babyBirth2.transform.SetParent (babyPosition [1].transform, false);
		rList.RemoveAt(randomIndex);
		// もう一個生成
		rListCount -= 1;
		randomIndex = UnityEngine.Random.Range (0, rListCount);
		GameObject babyBirth3 = Instantiate (babyObjects [rList[randomIndex]]);
		babyBirth3.transform.SetParent (babyPosition [2].transform, false);
		rList.RemoveAt(randomIndex);
		// もう一個生成
		rListCount -= 1;
		randomIndex = UnityEngine.Random.Range (0, rListCount);
		GameObject babyBirth4 = Instantiate (babyObjects [rList[randomIndex]]);
		babyBirth4.transform.SetParent (babyPosition [3].transform, false);
		rList.RemoveAt(randomIndex);
		// もう一個生成
		rListCount -= 1;
		randomIndex = UnityEngine.Random.Range (0, rListCount);
		GameObject babyBirth5 = Instantiate (babyObjects [rList[randomIndex]]);
		babyBirth5.transform.SetParent (babyPosition [4].transform, false);
		rList.RemoveAt(randomIndex);
		// The closure captures all five instances so that MoveNextSceneWithEffectCoroutine can
		// remove them. A later call replaces it with the newer line-up.
		destoryBabyCallBackMethod = () => {
			Destroy (babyBirth1);
			Destroy (babyBirth2);
			Destroy (babyBirth3);
			Destroy (babyBirth4);
			Destroy (babyBirth5);
		};
	}

	/**
      * レアリティ抽選処理
      */
	private int ManagementRareProbability(int gameSection)
	{
		// Works as a pity system over persisted counters, checked from the highest tier the
		// section allows down to the lowest. Each tier hits with chance 1/N. A miss decrements N,
		// so N = 1 always hits, and a hit resets N. Example: Rare starts at 4, giving chances of
		// 1/4, 1/3, 1/2, then 1. The first tier that hits is returned, and 0 means Normal.
		int decideNum;
		// 9章ルート
		if (gameSection >= 8) {
			// A counter at zero or below, such as an unsaved default, is set to its starting value
			// before the draw, so Random.Range never gets an empty range.
			if (DataManager.LoadData4.ExppRareProbability <= 0) {
				DataManager.LoadData4.ExppRareProbability = 350;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData4.ExppRareProbability);
			if (decideNum == 0) {
				DataManager.LoadData4.ExppRareProbability = 350;
				return 7; // Exp++
			}
			DataManager.LoadData4.ExppRareProbability -= 1;
			// BabyRarelityUp works as a percentage. Example: at 50, a miss has a 0.5 chance to
			// subtract ceil(r × 0.5) from the top-tier counter, which is 1 unless r is exactly 0.
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 8章ルート
		if (gameSection >= 7) {
			if (DataManager.LoadData4.ExpRareProbability <= 0) {
				DataManager.LoadData4.ExpRareProbability = 320;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData4.ExpRareProbability);
			if (decideNum == 0) {
				DataManager.LoadData4.ExpRareProbability = 320;
				return 6; // MegaVery
			}
			DataManager.LoadData4.ExpRareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 7章ルート
		if (gameSection >= 6) {
			if (DataManager.LoadData4.ExRareProbability <= 0) {
				DataManager.LoadData4.ExRareProbability = 200;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData4.ExRareProbability);
			if (decideNum == 0) {
				DataManager.LoadData4.ExRareProbability = 200;
				return 5; // Very
			}
			DataManager.LoadData4.ExRareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 6章ルート
		if (gameSection >= 5) {
			if (DataManager.LoadData.SSSRareProbability <= 0) {
				DataManager.LoadData.SSSRareProbability = 120;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData.SSSRareProbability);
			if (decideNum == 0) {
				DataManager.LoadData.SSSRareProbability = 120;
				return 4; // SSSRare
			}
			DataManager.LoadData.SSSRareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 5章ルート
		if (gameSection >= 4) {
			if (DataManager.LoadData.SSRareProbability <= 0) {
				DataManager.LoadData.SSRareProbability = 50;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData.SSRareProbability);
			if (decideNum == 0) {
				// On a hit the counter resets to 40, while a zero or negative counter resets to 50
				// above.
				DataManager.LoadData.SSRareProbability = 40;
				return 3; // SSRare
			}
			DataManager.LoadData.SSRareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 4章ルート
		if (gameSection >= 3) {
			if (DataManager.LoadData.SRareProbability <= 0) {
				DataManager.LoadData.SRareProbability = 12;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData.SRareProbability);
			if (decideNum == 0) {
				DataManager.LoadData.SRareProbability = 12;
				return 2; // SRare
			}
			DataManager.LoadData.SRareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				int decMinus = Mathf.CeilToInt (UnityEngine.Random.value * (DataManager.LoadData4.BabyRarelityUp / 100f));
				// At this tier the extra decrement is capped at 2.
				if (decMinus > 2) {
					decMinus = 2;
				}
				DataManager.LoadData4.ExppRareProbability -= decMinus;
			}
		}
		// 3章ルート
		if (gameSection >= 2) {
			if (DataManager.LoadData.RareProbability <= 0) {
				DataManager.LoadData.RareProbability = 4;
			}
			decideNum = UnityEngine.Random.Range (0, DataManager.LoadData.RareProbability);
			if (decideNum == 0) {
				DataManager.LoadData.RareProbability = 4;
				return 1; // Rare
			}
			DataManager.LoadData.RareProbability -= 1;
			if (UnityEngine.Random.value < (DataManager.LoadData4.BabyRarelityUp / 100f)) {
				// The lowest tier takes off a flat 1 instead of a random amount.
				DataManager.LoadData4.ExppRareProbability -= 1;
			}
		}
		return 0; // Normarl
	}

	/// <summary>
	/// Starts a life: it plays the start sound, hides the ad canvas and the main buttons, turns the
	/// sub camera on, runs the camera transition, and clears the per-life text fields left from the
	/// previous result.
	/// </summary>
	public void PushRotateMainCameraWrap()
	{
		audioManager.buttonSE ("start");

		GameObject.Find("NendAdCanvas").SetActive(false);

		GameObject subCamera = GameObject.FindGameObjectWithTag ("SubCamera");
		(subCamera.GetComponent<Camera> ()).enabled = true;
		(subCamera.GetComponent<FlareLayer> ()).enabled = true;
		(subCamera.GetComponent<GUILayer> ()).enabled = true;

		realityText.gameObject.SetActive(true);
		achievementPanel.gameObject.SetActive (false);
		historyBtn.gameObject.SetActive (false);
		recordBtn.gameObject.SetActive (false);
		goalBtn.gameObject.SetActive (false);
		trophyBtn.gameObject.SetActive (false);
		configBtn.SetActive (false);
		startButton.SetActive (false);
		balloonCanvas.gameObject.SetActive (false);
		// The lights and the baby effect canvas are looked up again by name. This object outlives
		// scene reloads, so serialized references to scene objects may point to destroyed
		// instances.
		PointLight = GameObject.Find ("PointLight").GetComponent<Light>();
		PointLightNearTable = GameObject.Find ("PointLightNearTable").GetComponent<Light>();
		DirectionalLight = GameObject.Find ("DirectionalLight").GetComponent<Light>();
		effectCanvasRelateBaby = GameObject.Find("EffectCanvasRelateBaby").GetComponent<Canvas>();
		effectPanelRelateBaby = effectCanvasRelateBaby.transform.Find ("Panel").gameObject;
		effectPanelRelateBabyRectTransform = effectPanelRelateBaby.GetComponent<RectTransform> ();
		StartCoroutine (PushRotateMainCameraWrapCoroutine ());

		// Name, job, life, satori and trophy stock are cleared here and not in ResetCurrentState,
		// because ShareGame still reads them on the result screen.
		CurrentState.name = string.Empty;
		CurrentState.currentJob = string.Empty;
		CurrentState.currentLife = string.Empty;
		CurrentState.currentSatori = string.Empty;
		CurrentState.specialName = false;

		CurrentState.trophyStock = null;

		CurrentState.smallCommentOnStaging = string.Empty;
	}

	/// <summary>
	/// Waits one frame, then tweens three things over 0.6 s: the baby effect panel slides from 0 to
	/// 2W, the point lights fade to 0, and the directional light moves to the babyLight chosen in
	/// CreateBabyObjects. The baby moves after 1.2 s. After another 1.2 s the room object is
	/// removed and the first baby dialogue starts, and its callback opens name entry.
	/// </summary>
	IEnumerator PushRotateMainCameraWrapCoroutine()
	{
		yield return null;
		float animateTime = 0.6f;
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 0,
			"to", Screen.width * 2,
			"time", animateTime,
			"easeType", "linear",
			"onupdate", "OnUpdateEffectPanelRelateBabyPositionX"
		));

		(Camera.main.GetComponentInParent<Animator>()).SetBool("RotateMainCameraWrap", true);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", PointLight.intensity,
			"to", 0,
			"time", animateTime,
			"easeType", "linear",
			"onupdate" , "OnUpdatePointLightintensity"
		));
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", DirectionalLight.intensity,
			"to", CurrentState.babyLight,
			"time", animateTime,
			"easeType", "linear",
			"onupdate" , "OnUpdateDirectionalLightintensity"
		));
		yield return new WaitForSeconds( 1.2f );
		babyPosition[0].GetComponent<Animator>().SetBool("MoveBabyMiniWrap", true);

		yield return new WaitForSeconds( 1.2f );

		Destroy (GameObject.Find ("new-room"));
		balloonCanvas.gameObject.SetActive (true);
		string[] str = CurrentState.startBabyText[0];
		BalloonCallBackMethod = () => {
			nameOK.SetActive (true);
			inputField.gameObject.SetActive (true);
		};
		BalloonMethodWithCallBack (str);
	}

	/// <summary>
	/// iTween onupdate target. The tween's current value becomes the panel's x offset.
	/// </summary>
	private void OnUpdateEffectPanelRelateBabyPositionX(float val) 
	{
		effectPanelRelateBabyRectTransform.anchoredPosition = new Vector2(val, 0);
	}

	/// <summary>
	/// Both point lights follow one tween so that they fade together.
	/// </summary>
	private void OnUpdatePointLightintensity(float val) 
	{
		PointLight.intensity = val;
		PointLightNearTable.intensity = val;
	}

	private void OnUpdateDirectionalLightintensity(float val) 
	{
		DirectionalLight.intensity = val;
	}

	/// <summary>
	/// Accepts 1 to 30 characters and plays the error sound otherwise. Special-name lookup runs
	/// before hashing, and both must finish before the next dialogue, whose callback opens the
	/// selection canvas.
	/// </summary>
	public void PushNameButton()
	{
		string inputFieldText = inputField.text;
		if (inputFieldText.Length == 0 || inputFieldText.Length > 30) {
			audioManager.BadSE ();
			return;
		}
		audioManager.buttonSE ("nameOK");
		CurrentState.name = inputFieldText;
		SearchSpecialName ();
		inputField.text = string.Empty;
		inputField.gameObject.SetActive (false);
		nameOK.SetActive (false);

		CreateHashForName ();

		string[] str = CurrentState.startBabyText[1];
		BalloonCallBackMethod = () => {
			selectCanvasManager.InitializeCanvasManager();
			selectCanvasManager.gameObject.SetActive (true);
		};
		BalloonMethodWithCallBack (str);
	}

	/**
      * スペシャルな名前かを見る処理
      */
	private void SearchSpecialName()
	{
		CurrentState.specialName = false;

		// Two lookups are made: the case-insensitive name match gives SPId, and SpecialName row
		// SPId gives the job, comment, sentence pattern, statuses and end text. Single quotes in
		// the name are doubled so they stay inside the SQL string literal.
		var database = new SqliteDatabase("GameFour2.db");
		string query = string.Format("SELECT SPId FROM SearchSPName WHERE name COLLATE NOCASE = '{0}';", CurrentState.name.Replace("'", "''"));
		DataTable result = database.ExecuteQuery(query);

		if (result.Rows.Count > 0) {
			int SPId = (int)result.Rows[0]["SPId"];
			query = string.Format("SELECT * FROM SpecialName WHERE id = {0};", SPId);
			result = database.ExecuteQuery(query);
			CurrentState.specialJobId = (int)result.Rows[0]["jobId"];
			// 報酬コメント
			if ((string)result.Rows[0]["smallComment"] != string.Empty && result.Rows[0]["smallComment"] != null) {
				// The comment is kept even when jobId is 0, so a name can carry a staging comment
				// without counting as special.
				CurrentState.smallCommentOnStaging = (string)result.Rows[0]["smallComment"];
			}
			if (CurrentState.specialJobId == 0) {
				CurrentState.specialName = false;
			} else {
				CurrentState.specialSentencePattern = (int)result.Rows[0]["sentence"];
				CurrentState.specialNameStatus = new string[]{ (string)result.Rows [0] ["status1"], (string)result.Rows [0] ["status2"], (string)result.Rows [0] ["status3"] };
				// endText is stored in specialNameTalk, and StartRandomBalloon shows it once after
				// this life ends.
				if ((string)result.Rows[0]["endText"] != string.Empty) {
					CurrentState.specialNameTalk = (string)result.Rows [0] ["endText"];
				}
				CurrentState.specialName = true;
			}
		}
	}
		
	/// <summary>
	/// Applies the selected status through selectCanvasManager, hides the main UI, and plays the
	/// third baby line. The scene transition starts only after that line ends.
	/// </summary>
	public void PushNewLifeButton()
	{
		audioManager.buttonSE ("buttonOK");
		selectCanvasManager.PushAddStatusButton ();
		HideMainSceneUi ();
		string[] str = CurrentState.startBabyText[2];
		BalloonCallBackMethod = () => {
			StartCoroutine (MoveNextSceneWithEffectCoroutine (0.6f));
		};
		BalloonMethodWithCallBack (str);
	}

	void HideMainSceneUi()
	{
		mainUiCanvas.gameObject.SetActive (false);
		selectCanvasManager.gameObject.SetActive (false);
		resultCanvas.gameObject.SetActive (false);
	}

	/// <summary>
	/// Sequence: hide the reality label, wait, slide the effect panel from 0 to -2W over
	/// animatePanelTime, hide the balloon and baby effects, destroy the babies, load "Road", wait
	/// waitPanelTime, then slide from -2W to -4W. The babies are destroyed before the load because
	/// they are parented to persistent slots.
	/// </summary>
	IEnumerator MoveNextSceneWithEffectCoroutine(float startWaitTime = 0
		)
	{
		realityText.gameObject.SetActive(false);
		if (startWaitTime != 0) {
			yield return new WaitForSeconds (startWaitTime);
		}
		audioManager.WhiteOut (2);
		animatePanelBetweenSection (0, Screen.width * -2);
		yield return new WaitForSeconds (animatePanelTime);
		balloonCanvas.gameObject.SetActive (false);
		effectCanvasRelateBaby.gameObject.SetActive (false);
		// This needs CreateBabyObjects to have run first, or the delegate is null.
		destoryBabyCallBackMethod ();
		AsyncOperation loadScene = SceneManager.LoadSceneAsync("Road");
		loadScene.allowSceneActivation = true;
		// Yielding the AsyncOperation resumes the coroutine only after the scene has loaded and
		// activated.
		yield return loadScene;
		yield return new WaitForSeconds (waitPanelTime);
		animatePanelBetweenSection (Screen.width * -2, Screen.width * -4);
	}

	/// <summary>
	/// Called with an array, it starts a new sentence queue. Called with no array, it moves to the
	/// next sentence. Example: with three sentences, the first call shows index 0 and leaves 2, the
	/// next shows index 1, and the third shows index 2, reaches 0 and runs BalloonCallBackMethod.
	/// Later calls return with no effect.
	/// </summary>
	public void BalloonMethodWithCallBack(string[] originStr = null, bool onSound = false)
	{
		if (originStr != null) {
			balloonSankaku.gameObject.SetActive (true);
			BalloonNextSentenceBox = originStr;
			BalloonNextSentenceBoxCount = originStr.Length;
		}

		if (BalloonNextSentenceBoxCount == 0) {
			return;
		}
		// Empty strings leave the current text on screen but still use up a step, so they can act
		// as pauses.
		string str = BalloonNextSentenceBox [BalloonNextSentenceBox.Length - BalloonNextSentenceBoxCount];
		if (str != string.Empty) {
			ChangeBalloonText (str);
		}
		if (onSound) {
			audioManager.buttonSE ("balloon");
		}
		// The callback runs when the last sentence is displayed, not on the tap after it. A null
		// callback only leaves the balloon arrow showing.
		BalloonNextSentenceBoxCount -= 1;
		if (BalloonNextSentenceBoxCount == 0) {
			if (BalloonCallBackMethod != null) {
				balloonSankaku.gameObject.SetActive (false);
				BalloonCallBackMethod ();
			}
		}
	}

	/// <summary>
	/// Restarts the balloon animation and scales the font to the text length as a fraction of
	/// screen height. Example: 30 characters on a 1920-pixel screen falls in the more-than-26 band
	/// and gives 1920 / 20 = 96.
	/// </summary>
	private void ChangeBalloonText(string val)
	{
		balloonCanvas.GetComponentInChildren<Animator> ().SetTrigger ("ViewBalloon");
		if (val.Length > 70) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 30f));
		} else if (val.Length > 40) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 24f));
		} else if (val.Length > 32) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 21.81f));
		} else if (val.Length > 26) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 20f));
		} else if (val.Length > 20) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 18.46f));
		} else if (val.Length > 16) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 16f));
		} else if (val.Length > 12) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 13.33f));
		} else if (val.Length > 8) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 12f));
		} else if (val.Length > 5) {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 9.6f));
		} else {
			balloonText.fontSize = Mathf.RoundToInt ((Screen.height / 8f));
		}
		balloonText.text = val;
	}

	/// <summary>
	/// Re-applies the current text so that the font size is recalculated, for example after the
	/// screen height changes.
	/// </summary>
	public void ChangeBalloonTextForConfigPanelManger()
	{
		ChangeBalloonText (balloonText.text);
	}

	/// <summary>
	/// Builds the per-life seed string that DecidePopulation reads digits from. The MD5 bytes of
	/// the name are written as decimal and joined, so 16 bytes give 16 to 48 digits. Example: bytes
	/// 5 and 200 give "5200". A result shorter than 26 characters is replaced by three random
	/// integers joined together.
	/// </summary>
	public void CreateHashForName(string val = null)
	{
		string nameText = CurrentState.name;
		if (val != null) {
			nameText = val;
		}
		Byte[] textBytes = Encoding.UTF8.GetBytes (nameText);
		MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider ();
		Byte[] hash = cryptoServiceProvider.ComputeHash (textBytes);
		cryptoServiceProvider.Clear ();
		StringBuilder stringBuilder = new StringBuilder ();
		foreach (Byte hashByte in hash) {
			stringBuilder.Append (hashByte.ToString ("g"));
		}
		string strHash = stringBuilder.ToString ();
		if (strHash.Length < 26) {
			int Random1 = UnityEngine.Random.Range (0, 999999999);
			int Random2 = UnityEngine.Random.Range (0, 999999999);
			int Random3 = UnityEngine.Random.Range (0, 999999999);
			strHash = Random1.ToString () + Random2.ToString () + Random3.ToString ();
		}
		CurrentState.statusHash = strHash;
	}

	/// <summary>
	/// Runs when the "Road" scene finishes a life. The coroutine reloads "Main", and the persistent
	/// objects stay while the scene's duplicates destroy themselves in Start.
	/// </summary>
	public void ViewResult()
	{
		StartCoroutine (ViewResultCoroutine ());
	}

	IEnumerator ViewResultCoroutine()
	{
		AsyncOperation loadScene = SceneManager.LoadSceneAsync("Main");
		loadScene.allowSceneActivation = true;
		// After the reload, the panel slides from -2W to -4W to reveal the result. The score is
		// computed once and used for records, log, trophies and staging in that order, then saved.
		// CurrentState is reset last because staging takes its level, job and life as arguments
		// first.
		yield return loadScene;
		animatePanelBetweenSection (Screen.width * -2, Screen.width * -4);
		resultCanvas.gameObject.SetActive (true);
		resultNameText.text = CurrentState.name + "の人生";
		resultMainText.text = CurrentState.resultText;
		long score = DecidePopulation ();
		AddRecordValue (score);
		WriteLogInfo (score);
		WriteTrophyInfo (score);
		CollectionPanelManager.TrophyCheck (score);
		GetComponent<RecordManager> ().Redisplay ();
		GetComponent<ResultManager> ().StagingCalculateScore(CurrentState.currentLv, score, CurrentState.currentJob, CurrentState.currentLife);
		DataManager.SaveCurrentData ();
		ResetCurrentState ();
		// The antialiasing state is re-applied to both cameras because the reload brings in new
		// camera components.
		if (DataManager.LoadData2.GameLightweightLv == 0) {
			(Camera.main.GetComponent<Antialiasing> ()).enabled = true;
			(GameObject.FindGameObjectWithTag ("SubCamera").GetComponent<Antialiasing> ()).enabled = true;
		} else {
			(Camera.main.GetComponent<Antialiasing> ()).enabled = false;
			(GameObject.FindGameObjectWithTag ("SubCamera").GetComponent<Antialiasing> ()).enabled = false;
		}
	}

	/// <summary>
	/// Turns the level into a population score using digits of statusHash, so the same name always
	/// gives the same score at a given level. ran1 takes digits 8 to 11, divides by 13 and takes
	/// the remainder mod 3. Example: "1234" gives 94 % 3 = 1. rate is the digit at index 5 plus 1,
	/// so it runs from 1 to 10.
	/// </summary>
	private long DecidePopulation()
	{
		int ran1 = Int32.Parse (CurrentState.statusHash.Substring (8, 4)) / 13 % 3;
		float rate = Int32.Parse (CurrentState.statusHash.Substring (5, 1)) + 1;
		// Higher level bands add a bonus to rate, chosen by ran1. Levels 20 to 100 keep the bare
		// digit rate. Levels 15 to 19 and levels under 15 replace the rate outright with a small
		// fraction when ran1 is 0 or 1.
		if (CurrentState.currentLv > 10000) {
			switch (ran1) {
			case 0:
				rate = 100000 + rate;
				break;
			case 1:
				rate = 50000 + rate;
				break;
			case 2:
				rate = 20000 + rate;
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv > 1000) {
			switch (ran1) {
			case 0:
				rate = 10000 + rate;
				break;
			case 1:
				rate = 5000 + rate;
				break;
			case 2:
				rate = 2000 + rate;
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv > 500) {
			switch (ran1) {
			case 0:
				rate = 1000 + rate;
				break;
			case 1:
				rate = 500 + rate;
				break;
			case 2:
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv > 300) {
			switch (ran1) {
			case 0:
				rate = 400 + rate;
				break;
			case 1:
				rate = 200 + rate;
				break;
			case 2:
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv > 200) {
			switch (ran1) {
			case 0:
				rate = 100 + rate;
				break;
			case 1:
				rate = 50 + rate;
				break;
			case 2:
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv > 100) {
			switch (ran1) {
			case 0:
				rate = 40 + rate;
				break;
			case 1:
				rate = 20 + rate;
				break;
			case 2:
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv < 20 && CurrentState.currentLv >= 15) {
			switch (ran1) {
			case 0:
				rate = 0.5f;
				break;
			case 1:
				rate = 0.1f;
				break;
			case 2:
				break;
			default:
				break;
			}
		} else if (CurrentState.currentLv < 15) {
			switch (ran1) {
			case 0:
				rate = 0.05f;
				break;
			case 1:
				rate = 0.02f;
				break;
			case 2:
				break;
			default:
				break;
			}
		}
		// The score is level squared times rate, rounded. Example: level 250 with ran1 1 and rate
		// 8 gives rate 58 and 250 × 250 × 58 = 3,625,000. Level 16 with ran1 0 gives 256 × 0.5 =
		// 128.
		long population = (long)Mathf.Round (CurrentState.currentLv * CurrentState.currentLv * rate);
		// Below level 10 the product is discarded and ran1 alone gives 0, 1 or 3.
		if (CurrentState.currentLv < 10) {
			switch (ran1) {
			case 0:
				population = 0;
				break;
			case 1:
				population = 1;
				break;
			case 2:
				population = 3;
				break;
			default:
				break;
			}
		}
		return population;
	}

	/// <summary>
	/// Adds the score to the world total, then splits it across the 25 status worlds by each
	/// status's share of their sum. Example: score 1000, Music 3, total 10 gives 300 to MusicWorld.
	/// Each share is truncated to long, so the parts can add up to slightly less than the score.
	/// </summary>
	private void AddRecordValue(long score)
	{
		DataManager.LoadData.TotalWorldPlus += score;
		float addPlus = CurrentState.Pedigree +
			CurrentState.Sports + CurrentState.Music + CurrentState.Illust + CurrentState.Literature + CurrentState.Machine + CurrentState.Communication +
			CurrentState.Education + CurrentState.Medicine + CurrentState.Entertainment + CurrentState.Nature + CurrentState.Craftsman +
			CurrentState.Physical + CurrentState.Servant + CurrentState.Brain + CurrentState.Food + CurrentState.Creator +
			CurrentState.ForeignCo + CurrentState.Aesthetics + CurrentState.Business + CurrentState.Mathematics + CurrentState.Law +
			CurrentState.Individual + CurrentState.Curiosity + CurrentState.Fantasy;
		DataManager.LoadData.PedigreeWorld += (long)(score * (CurrentState.Pedigree / addPlus));
		DataManager.LoadData.SportsWorld += (long)(score * (CurrentState.Sports / addPlus));
		DataManager.LoadData.MusicWorld += (long)(score * (CurrentState.Music / addPlus));
		DataManager.LoadData.IllustWorld += (long)(score * (CurrentState.Illust / addPlus));
		DataManager.LoadData.LiteratureWorld += (long)(score * (CurrentState.Literature / addPlus));
		DataManager.LoadData.MachineWorld += (long)(score * (CurrentState.Machine / addPlus));
		DataManager.LoadData.CommunicationWorld += (long)(score * (CurrentState.Communication / addPlus));
		DataManager.LoadData.EducationWorld += (long)(score * (CurrentState.Education / addPlus));
		DataManager.LoadData.MedicineWorld += (long)(score * (CurrentState.Medicine / addPlus));
		DataManager.LoadData.EntertainmentWorld += (long)(score * (CurrentState.Entertainment / addPlus));
		DataManager.LoadData.NatureWorld += (long)(score * (CurrentState.Nature / addPlus));
		DataManager.LoadData.CraftsmanWorld += (long)(score * (CurrentState.Craftsman / addPlus));
		DataManager.LoadData.PhysicalWorld += (long)(score * (CurrentState.Physical / addPlus));
		DataManager.LoadData.ServantWorld += (long)(score * (CurrentState.Servant / addPlus));
		DataManager.LoadData.BrainWorld += (long)(score * (CurrentState.Brain / addPlus));
		DataManager.LoadData.FoodWorld += (long)(score * (CurrentState.Food / addPlus));
		DataManager.LoadData.CreatorWorld += (long)(score * (CurrentState.Creator / addPlus));
		DataManager.LoadData.ForeignCoWorld += (long)(score * (CurrentState.ForeignCo / addPlus));
		DataManager.LoadData.AestheticsWorld += (long)(score * (CurrentState.Aesthetics / addPlus));
		DataManager.LoadData.BusinessWorld += (long)(score * (CurrentState.Business / addPlus));
		DataManager.LoadData.MathematicsWorld += (long)(score * (CurrentState.Mathematics / addPlus));
		DataManager.LoadData.LawWorld += (long)(score * (CurrentState.Law / addPlus));
		DataManager.LoadData.IndividualWorld += (long)(score * (CurrentState.Individual / addPlus));
		DataManager.LoadData.CuriosityWorld += (long)(score * (CurrentState.Curiosity / addPlus));
		DataManager.LoadData.FantasyWorld += (long)(score * (CurrentState.Fantasy / addPlus));
	}

	private void WriteLogInfo(long score)
	{
		// The four-entry history shifts down. Each array is cloned before the next one is
		// overwritten, so LogInfo2 does not share LogInfo1's array, which is then written in
		// place.
		DataManager.LoadData.LogInfo4 = (string[])DataManager.LoadData.LogInfo3.Clone ();
		DataManager.LoadData.LogInfo3 = (string[])DataManager.LoadData.LogInfo2.Clone ();
		DataManager.LoadData.LogInfo2 = (string[])DataManager.LoadData.LogInfo1.Clone ();
		DataManager.LoadData.LogInfo1[0] = CurrentState.spiritNo;
		DataManager.LoadData.LogInfo1[1] = CurrentState.name;
		DataManager.LoadData.LogInfo1[2] = CurrentState.addStatus[0];
		DataManager.LoadData.LogInfo1[3] = CurrentState.addStatus[1];
		DataManager.LoadData.LogInfo1[4] = CurrentState.addStatus[2];
		DataManager.LoadData.LogInfo1[5] = CurrentState.addStatus[3];
		DataManager.LoadData.LogInfo1[6] = CurrentState.addStatus[4];
		DataManager.LoadData.LogInfo1[7] = "Lv" + CurrentState.currentLv.ToString();
		DataManager.LoadData.LogInfo1[8] = ResultManager.ConvertPopulationText (score);
		// Array.Copy handles overlapping ranges in the same array, so entries 0 to 8 move to 1 to
		// 9, the oldest job drops off, and slot 0 takes the new job. JobLog needs at least 10
		// entries.
		Array.Copy (DataManager.LoadData4.JobLog, 0, DataManager.LoadData4.JobLog, 1, 9);
		DataManager.LoadData4.JobLog [0] = CurrentState.currentJobID;
	}

	private void WriteTrophyInfo(long score)
	{
		// Four best-of records are kept: highest level, lowest level, highest score and lowest
		// score. The comparisons are strict, so a tie keeps the earlier life.
		if(DataManager.LoadData.TrophyConfirmationBox[0] < CurrentState.currentLv) {
			DataManager.LoadData.TrophyConfirmationBox[0] = CurrentState.currentLv;
			DataManager.LoadData.TrophyInfo1[0] = CurrentState.spiritNo;
			DataManager.LoadData.TrophyInfo1[1] = CurrentState.name;
			DataManager.LoadData.TrophyInfo1[2] = CurrentState.addStatus[0];
			DataManager.LoadData.TrophyInfo1[3] = CurrentState.addStatus[1];
			DataManager.LoadData.TrophyInfo1[4] = CurrentState.addStatus[2];
			DataManager.LoadData.TrophyInfo1[5] = CurrentState.addStatus[3];
			DataManager.LoadData.TrophyInfo1[6] = CurrentState.addStatus[4];
			DataManager.LoadData.TrophyInfo1[7] = "Lv" + CurrentState.currentLv.ToString();
			DataManager.LoadData.TrophyInfo1[8] = ResultManager.ConvertPopulationText (score);
		}
		if(DataManager.LoadData.TrophyConfirmationBox[1] > CurrentState.currentLv) {
			DataManager.LoadData.TrophyConfirmationBox[1] = CurrentState.currentLv;
			DataManager.LoadData.TrophyInfo2[0] = CurrentState.spiritNo;
			DataManager.LoadData.TrophyInfo2[1] = CurrentState.name;
			DataManager.LoadData.TrophyInfo2[2] = CurrentState.addStatus[0];
			DataManager.LoadData.TrophyInfo2[3] = CurrentState.addStatus[1];
			DataManager.LoadData.TrophyInfo2[4] = CurrentState.addStatus[2];
			DataManager.LoadData.TrophyInfo2[5] = CurrentState.addStatus[3];
			DataManager.LoadData.TrophyInfo2[6] = CurrentState.addStatus[4];
			DataManager.LoadData.TrophyInfo2[7] = "Lv" + CurrentState.currentLv.ToString();
			DataManager.LoadData.TrophyInfo2[8] = ResultManager.ConvertPopulationText (score);
		}
		if(DataManager.LoadData.TrophyConfirmationBox[2] < score) {
			DataManager.LoadData.TrophyConfirmationBox[2] = score;
			DataManager.LoadData.TrophyInfo3[0] = CurrentState.spiritNo;
			DataManager.LoadData.TrophyInfo3[1] = CurrentState.name;
			DataManager.LoadData.TrophyInfo3[2] = CurrentState.addStatus[0];
			DataManager.LoadData.TrophyInfo3[3] = CurrentState.addStatus[1];
			DataManager.LoadData.TrophyInfo3[4] = CurrentState.addStatus[2];
			DataManager.LoadData.TrophyInfo3[5] = CurrentState.addStatus[3];
			DataManager.LoadData.TrophyInfo3[6] = CurrentState.addStatus[4];
			DataManager.LoadData.TrophyInfo3[7] = "Lv" + CurrentState.currentLv.ToString();
			DataManager.LoadData.TrophyInfo3[8] = ResultManager.ConvertPopulationText (score);
		}
		if(DataManager.LoadData.TrophyConfirmationBox[3] > score) {
			DataManager.LoadData.TrophyConfirmationBox[3] = score;
			DataManager.LoadData.TrophyInfo4[0] = CurrentState.spiritNo;
			DataManager.LoadData.TrophyInfo4[1] = CurrentState.name;
			DataManager.LoadData.TrophyInfo4[2] = CurrentState.addStatus[0];
			DataManager.LoadData.TrophyInfo4[3] = CurrentState.addStatus[1];
			DataManager.LoadData.TrophyInfo4[4] = CurrentState.addStatus[2];
			DataManager.LoadData.TrophyInfo4[5] = CurrentState.addStatus[3];
			DataManager.LoadData.TrophyInfo4[6] = CurrentState.addStatus[4];
			DataManager.LoadData.TrophyInfo4[7] = "Lv" + CurrentState.currentLv.ToString();
			DataManager.LoadData.TrophyInfo4[8] = ResultManager.ConvertPopulationText (score);
		}
	}

	/// <summary>
	/// Clears the per-life statuses, seed, level, result and special-name data before the next
	/// life. currentJobID and currentPreJob return to -1.
	/// </summary>
	private void ResetCurrentState()
	{
		CurrentState.Fantasy = 0;
		CurrentState.Curiosity = 0;
		CurrentState.Individual = 0;
		CurrentState.Law = 0;
		CurrentState.Mathematics = 0;
		CurrentState.Business = 0;
		CurrentState.Aesthetics = 0;
		CurrentState.ForeignCo = 0;
		CurrentState.Creator = 0;
		CurrentState.Food = 0;
		CurrentState.Brain = 0;
		CurrentState.Servant = 0;
		CurrentState.Physical = 0;
		CurrentState.Craftsman = 0;
		CurrentState.Nature = 0;
		CurrentState.Entertainment = 0;
		CurrentState.Medicine = 0;
		CurrentState.Education = 0;
		CurrentState.Communication = 0;
		CurrentState.Machine = 0;
		CurrentState.Literature = 0;
		CurrentState.Illust = 0;
		CurrentState.Music = 0;
		CurrentState.Sports = 0;
		CurrentState.Pedigree = 0;
		CurrentState.statusHash = string.Empty;
		CurrentState.currentLv = 0;
		CurrentState.resultText = string.Empty;
		CurrentState.specialJobId = 0;
		CurrentState.specialSentencePattern = 0;
		CurrentState.specialNameStatus = new string[]{ string.Empty, string.Empty, string.Empty };
		CurrentState.strongNewGameProbability = 0;
		CurrentState.strongNewGameCount = 0;
		CurrentState.smallCommentOnStaging = string.Empty;
		CurrentState.currentJobID = -1;
		CurrentState.currentPreJob = -1;
	}

	public void PushCloseResultUi()
	{
		audioManager.StopBGM ();
		audioManager.buttonSE ("buttonOK");
		GetComponent<ResultManager>().hideUibutton();
		// Reaching the target moves to the next section only before section 9. Otherwise the flow
		// returns to the main screen with a new line-up.
		if (DataManager.LoadData.TotalWorldPlus >= DataManager.LoadData.TargetMoney && DataManager.LoadData.GameSection < 9) {
			StartCoroutine (NextGameSevtionCoroutine ());
		} else {
			StartCoroutine (PushCloseResultUiCoroutine ());
		}
	}

	public void PushTwitterShareButton()
	{
		audioManager.buttonSE ("buttonOK");
		StartCoroutine (ShareGame ());
	}

	public void PushOtherShareButton()
	{
		audioManager.buttonSE ("buttonOK");
		StartCoroutine (ShareGame (1));
	}

	/**
      * 画面キャプションとツイートの準備をして投稿する
      */
	IEnumerator ShareGame(int buttonNo = 0)
	{
		// Captures the result screen and posts it with a generated caption. buttonNo 0 posts to
		// Twitter through SocialWorker, and any other value opens the system share sheet.
		string captureDirectory = Application.persistentDataPath;
		string captureFileName = "ScreenShot.png";
		string capturePath = Path.Combine (captureDirectory, captureFileName);

		// 前回のファイルを消去
		if(File.Exists(capturePath)) {
			// The old capture is deleted first, so the wait below detects only the new file.
			File.Delete (capturePath);
		}

		// 表示されているUIとBALLOONを隠す
		GetComponent<ResultManager>().hideUibutton();
		// Waiting one frame lets the hidden UI disappear before the capture is taken.
		yield return null;

		ScreenCapture.CaptureScreenshot (captureFileName);
		Handheld.StartActivityIndicator();
		// The file name is relative. In the editor the capture is saved relative to the project,
		// and on device it goes under persistentDataPath, so the check looks in the matching
		// place.
		yield return new WaitUntil(() => File.Exists (Application.isEditor ? captureFileName : capturePath));
		Handheld.StopActivityIndicator();
		GetComponent<ResultManager>().ViewUiButton();

		// Spaces are removed from the names before they go into the caption.
		string currentName = Regex.Replace (CurrentState.name,  " ", String.Empty);
		string currentJob = Regex.Replace (CurrentState.currentJob,  " ", String.Empty);
		string currentLife = Regex.Replace (CurrentState.currentLife,  " ", String.Empty);
		string body;
		if (CurrentState.currentSatori == string.Empty) {
			body = "赤ちゃんに'" + currentName + "'って名前付けたら" + currentJob + "になった結果" + currentLife + "を送った #" + ConstBalloon.Game.APP_TITLE + " ";
			// The caption drops the life part when it runs over 95 characters or the name is
			// special.
			if (body.Length > 95 || CurrentState.specialName) {
				body = "赤ちゃんに'" + currentName + "'って名前付けたら" + currentJob + "になった #" + ConstBalloon.Game.APP_TITLE + " ";
			}
		} else {
			string currentSatori = Regex.Replace (CurrentState.currentSatori,  " ", String.Empty);
			body = "赤ちゃんに'" + currentName + "'って名前付けたら「" + currentSatori + "」とか言い出して" + currentJob + "になった結果" + currentLife + "を送った #" + ConstBalloon.Game.APP_TITLE + " ";
			if (body.Length > 95 || CurrentState.specialName) {
				body = "赤ちゃんに'" + currentName + "'って名前付けたら「" + currentSatori + "」とか言い出して" + currentJob + "になった #" + ConstBalloon.Game.APP_TITLE + " ";
			}
		}
		// If it is still too long, the caption falls back to a short name form, then to a form
		// with no name.
		if (body.Length > 95) {
			body = "'" + currentName + "'は" + currentJob + "になった #" + ConstBalloon.Game.APP_TITLE + " ";
			if (body.Length > 95) {
				body = "赤ちゃんに名前付けたら" + currentJob + "になった #" + ConstBalloon.Game.APP_TITLE + " ";
			}
		}

		if (buttonNo == 0) {
			switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
				SocialWorker.PostTwitter(body, ConstBalloon.Game.APP_IOS_URL, capturePath,
					new Action<SocialWorkerResult>(this.OnResultSWorker));
				break;
			case RuntimePlatform.Android:
				SocialWorker.PostTwitter(body, ConstBalloon.Game.APP_ARD_URL, capturePath,
					new Action<SocialWorkerResult>(this.OnResultSWorker));
				break;
			// On platforms without the post plugin, a successful share is assumed and the rank-up
			// is granted at once. Unlike OnResultSWorker, this path does not save it to LoadData4.
			default:
				if (DataManager.LoadData4.twitterShareBonusCount > 0 && CurrentState.enableTwitterBonus) {
					CurrentState.babyRankUp += 1;
					GetComponent<MainManager> ().CreateAlertPanel (1.0f, "つぎの赤ちゃんのRealityが1up!");
					GetComponent<ResultManager> ().ChangeShareTwitterText (true);
				}else{
					NativeMessenger.ShowToast ("シェアしました");
				}
				break;
			}
		}else{
			switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
				SocialConnector.Share(body, ConstBalloon.Game.APP_IOS_URL, capturePath);
				break;
			case RuntimePlatform.Android:
				SocialConnector.Share(body, ConstBalloon.Game.APP_ARD_URL, capturePath);
				break;
			}
		}
	}

	/// <summary>
	/// Callback from SocialWorker.PostTwitter. Only Success can grant the bonus, and the rank-up is
	/// added both to CurrentState and to the saved babyRankUp and then saved, so StartMethod
	/// restores it after a restart.
	/// </summary>
	public void OnResultSWorker(SocialWorkerResult res) {
		switch (res) {
		case SocialWorkerResult.Success:
			if (DataManager.LoadData4.twitterShareBonusCount > 0 && CurrentState.enableTwitterBonus) {
				CurrentState.babyRankUp += 1;
				DataManager.LoadData4.babyRankUp += 1;
				DataManager.SaveCurrentData ();
				GetComponent<MainManager> ().CreateAlertPanel (1.0f, "つぎの赤ちゃんのRealityが1up!");
				GetComponent<ResultManager> ().ChangeShareTwitterText (true);
			}else{
				NativeMessenger.ShowToast ("シェアしました");
			}
			break;
		case SocialWorkerResult.NotAvailable:
			NativeMessenger.ShowToast ("認証に失敗しました");
			break;
		case SocialWorkerResult.Error:
			NativeMessenger.ShowToast ("失敗しました");
			break;
		}
	}

	/// <summary>
	/// Returns from the result screen to the main screen within the same section. The panel covers
	/// the screen while the UI is restored and a new line-up is spawned, then it uncovers and a
	/// balloon is queued with no further delay.
	/// </summary>
	IEnumerator PushCloseResultUiCoroutine()
	{
		animatePanelBetweenSection (0, Screen.width * -2);
		yield return new WaitForSeconds (0.5f);
		audioManager.StartMainBGM ();
		resultCanvas.gameObject.SetActive (false);
		mainUiCanvas.gameObject.SetActive (true);
		startButton.SetActive (true);
		achievementPanel.gameObject.SetActive (true);
		achievementPanel.GetComponentInChildren<Text> ().text = "次の目標\u00A0" + ResultManager.ConvertPopulationText (DataManager.LoadData.TargetMoney) + "\u00A0(" + Mathf.Round (DataManager.LoadData.TotalWorldPercent * 100).ToString () + "%)";
		historyBtn.gameObject.SetActive (true);
		recordBtn.gameObject.SetActive (true);
		goalBtn.gameObject.SetActive (true);
		trophyBtn.gameObject.SetActive (true);
		configBtn.SetActive (true);
		// The previous babies were already destroyed on the way to "Road", so this spawns a fresh
		// set into the persistent slots.
		CreateBabyObjects ();
		yield return new WaitForSeconds (0.2f);
		animatePanelBetweenSection (Screen.width * -2, Screen.width * -4);
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (StartRandomBalloon(0));
	}

	/// <summary>
	/// Plays the section-clear talk, then starts the next section. The main UI canvas stays hidden
	/// during the talk, and StartMethod shows it again.
	/// </summary>
	IEnumerator NextGameSevtionCoroutine()
	{
		animatePanelBetweenSection (0, Screen.width * -2);
		yield return new WaitForSeconds (0.5f);
		audioManager.StartMainBGM ();
		resultCanvas.gameObject.SetActive (false);
		startButton.SetActive (true);
		achievementPanel.gameObject.SetActive (true);
		achievementPanel.GetComponentInChildren<Text> ().text = "次の目標\u00A0" + ResultManager.ConvertPopulationText (DataManager.LoadData.TargetMoney) + "\u00A0(" + Mathf.Round (DataManager.LoadData.TotalWorldPercent * 100).ToString () + "%)";
		historyBtn.gameObject.SetActive (true);
		recordBtn.gameObject.SetActive (true);
		goalBtn.gameObject.SetActive (true);
		trophyBtn.gameObject.SetActive (true);
		configBtn.SetActive (true);
		mainUiCanvas.gameObject.SetActive (false);
		yield return new WaitForSeconds (0.2f);
		animatePanelBetweenSection (Screen.width * -2, Screen.width * -4);
		yield return new WaitForSeconds (0.5f);
		balloonCanvas.gameObject.SetActive (true);
		// Talk is indexed by GameSection - 1, so section 1 reads entry 0. The callback moves to
		// GameSection + 1.
		string[] str = ConstBalloon.NextGameTalk.Talk [DataManager.LoadData.GameSection - 1];
		BalloonCallBackMethod = () => {
			StartCoroutine( NewGameStartCoroutine(DataManager.LoadData.GameSection + 1) );
		};
		BalloonMethodWithCallBack (str);
	}

	/// <summary>
	/// Tweens the persistent effect panel's x offset from one value to the other over
	/// animatePanelTime, through OnUpdateEffectPanelPositionX.
	/// </summary>
	public void animatePanelBetweenSection(float from, float to)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"time", animatePanelTime,
			"easeType", "linear",
			"onupdate", "OnUpdateEffectPanelPositionX"
		));
	}

	private void OnUpdateEffectPanelPositionX(float val) 
	{
		effectPanelRectTransform.anchoredPosition = new Vector2(val, 0);
	}

	/// <summary>
	/// The alert is shown from a coroutine so that callers can delay it, as StartMethod does with
	/// 0.5 s and 1.0 s, without blocking.
	/// </summary>
	public void CreateAlertPanel(float waitTime = 0, string text = null, string text2 = null)
	{
		StartCoroutine (CreateAlertPanelCoroutine(waitTime, text, text2));
	}

	/// <summary>
	/// Shows the alert after waitTime. Null texts fall back to the default rank-up messages. The
	/// saved rank bonuses stay until CreateBabyObjects uses them.
	/// </summary>
	private IEnumerator CreateAlertPanelCoroutine(float waitTime = 0, string text = null, string text2 = null)
	{
		yield return new WaitForSeconds( waitTime );
		audioManager.AlertPanelSE ();
		Canvas alertPanelIns = Instantiate(AlertPanel);
		if (text == null) {
			text = "赤ちゃんのRealityが1up!";
		}
		if (text2 == null) {
			text2 = "CONGRATULATIONS!!";
		}
		ResultManager.BestFitMethod (alertPanelIns.transform.Find ("AlertBlackBack/Text").GetComponent<Text> (), text, true);
		ResultManager.BestFitMethod (alertPanelIns.transform.Find ("AlertBlackBack/CongratulationsText").GetComponent<Text> (), text2, true);
	}

	/// <summary>
	/// Starts a whole new game: it sets the first SpecialTrophy flag, plays the new-game talk, and
	/// then begins section 1.
	/// </summary>
	public void NewGameStart()
	{
		DataManager.LoadData4.SpecialTrophy [0] = 1;
		balloonCanvas.gameObject.SetActive (true);
		string[] str = ConstBalloon.NewGameTalk.Talk;
		BalloonCallBackMethod = () => {
			StartCoroutine( NewGameStartCoroutine(1) );
		};
		BalloonMethodWithCallBack (str);
	}

	/// <summary>
	/// The section is written before UpTagetMoney, which reads it to pick the target. It is saved
	/// before StartMethod rebuilds the screen.
	/// </summary>
	IEnumerator NewGameStartCoroutine(int section)
	{
		animatePanelBetweenSection (0, Screen.width * -2);
		yield return new WaitForSeconds (0.5f);
		DataManager.LoadData.GameSection = section;
		// 目標ワールド数の更新
		UpTagetMoney();
		GetComponent<RecordManager> ().Redisplay ();
		DataManager.SaveCurrentData ();
		balloonCanvas.gameObject.SetActive (false);
		StartMethod ();
		yield return new WaitForSeconds (0.2f);
		animatePanelBetweenSection (Screen.width * -2, Screen.width * -4);
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (StartRandomBalloon (0));
	}

	/// <summary>
	/// Both weight buttons store the level and pass it on through DataManager.SetGameLightweightLv
	/// before the new game begins. ViewResultCoroutine later reads the same level to set
	/// antialiasing.
	/// </summary>
	public void PushLightweightButton()
	{
		DataManager.LoadData2.GameLightweightLv = 1;
		PushSizeButtonCommonMethod ();
	}

	public void PushNormalweightButton()
	{
		DataManager.LoadData2.GameLightweightLv = 0;
		PushSizeButtonCommonMethod ();
	}

	/// <summary>
	/// Closes the start config panel shown for section 0 and starts the new-game dialogue.
	/// </summary>
	private void PushSizeButtonCommonMethod () {
		GetComponent<DataManager> ().SetGameLightweightLv ();
		startConfigPanel.gameObject.SetActive (false);
		balloonCanvas.gameObject.SetActive (true);
		NewGameStart ();
	}

	/// <summary>
	/// Sets the population target for the section just entered. Any section outside 1 to 9 keeps
	/// its current target.
	/// </summary>
	private void UpTagetMoney()
	{
		switch (DataManager.LoadData.GameSection) {
		case 1:
			DataManager.LoadData.TargetMoney = 200000;
			break;
		case 2:
			DataManager.LoadData.TargetMoney = 10000000;
			break;
		case 3:
			DataManager.LoadData.TargetMoney = 1500000000;
			break;
		case 4:
			DataManager.LoadData.TargetMoney = 100000000000;
			break;
		case 5:
			DataManager.LoadData.TargetMoney = 2000000000000;
			break;
		case 6:
			DataManager.LoadData.TargetMoney = 15000000000000;
			break;
		case 7:
			DataManager.LoadData.TargetMoney = 150000000000000;
			break;
		case 8:
			DataManager.LoadData.TargetMoney = 2000000000000000;
			break;
		case 9:
			DataManager.LoadData.TargetMoney = 7770000000000000000;
			break;
		default:
			break;
		}
	}
}
