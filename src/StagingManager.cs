using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/// <summary>
/// Needs a SentenceManager on the same GameObject and scene objects named "AudioSource" and
/// "MainManager", all looked up at run time by type or by name.
/// </summary>
public class StagingManager : MonoBehaviour {
    private AudioManager audioManager;

    /// <summary>
    /// Two choice buttons, shown only while a challenge cue waits for an answer; their labels come
    /// from ConstBalloon.Fight.TEXT.
    /// </summary>
    public GameObject[] SorF_Button;
    public GameObject nextButton;

    public Text nameText;
    public Text lvText;

    /// <summary>
    /// Sum of the amounts from every status cue whose pop-up has finished. It grows only after each
    /// PlusStatusCoroutine animation ends, it is not reset anywhere in this class, and it is copied
    /// to CurrentState.currentLv when the scene ends.
    /// </summary>
    int    currentLv                   = 0;
    /// <summary>
    /// Only written by CalculatesFinalLv, which adds to it without resetting it first.
    /// </summary>
    int    finalLv                     = 0;

    public string[] scenarios;

    [SerializeField] private Text subtitleText;
    /// <summary>
    /// Seconds per character. InitializeScenarios overwrites it from DataManager.LoadData, so the
    /// inspector value only lasts until then.
    /// </summary>
    [SerializeField] [Range(0.001f, 0.3f)] private float intervalForCharacterDisplay;
    /// <summary>
    /// Total seconds the characters still to show will take, set at the start of each reveal.
    /// </summary>
    private                                      float timeUntilDisplay;
    /// <summary>
    /// Holds the Time.time at which the current reveal started; each frame measures elapsed time
    /// against it.
    /// </summary>
    private                                      float timeElapsed               = 1f;
    private                                      int   currentLine               = -1;
    /// <summary>
    /// Number of characters already drawn. SetNextLine sets it to -1 so that a first-frame count of
    /// 0 still counts as progress and draws the all-placeholder subtitle.
    /// </summary>
    private                                      int   lastUpdateCharacter       = -1;
    /// <summary>
    /// Index of the next entry in stagingInfoBox[currentLine]; it advances only on a match and
    /// stays on the last entry.
    /// </summary>
    private                                      int   stagingInfoCount          =  0;
    /// <summary>
    /// Index of the next entry in stagingStatusBox[currentLine]; once the last entry has fired,
    /// stagingStatus switches to "break" instead of the index moving on.
    /// </summary>
    private                                      int   stagingStatusCount        =  0;
    /// <summary>
    /// PushRestartButton passes this and PushFaildRestartButton its inverse, so it decides which of
    /// the two handlers counts as success.
    /// </summary>
    private                                      bool  buttonHash                = true;

    /// <summary>
    /// The line being revealed; the failure branch of SuccessOrFailed swaps it for scenarios[5]
    /// mid-reveal.
    /// </summary>
    private                                      string currentText              = string.Empty;
    /// <summary>
    /// Placeholder of the same length as currentText, built by FillCurrentText, used for the part
    /// not yet revealed.
    /// </summary>
    private                                      string currentTextSpace         = string.Empty;
    /// <summary>
    /// Per line, a list of cues of the form [character count, staging label, main word, optional
    /// sub word]. The seven slots follow scenarios, and on failure slots 2 and 4 are overwritten
    /// with slots 5 and 6.
    /// </summary>
    private                                      string[][][] stagingInfoBox     = new string[7][][];
    /// <summary>
    /// Per line, a list of status cues of the form [status key, character threshold, amount];
    /// CalculatesFinalLv and PlusStatusCoroutine parse the amount as an integer.
    /// </summary>
    private                                      string[][][] stagingStatusBox   = new string[7][][];
    /// <summary>
    /// "roop" while status cues remain on the current line and "break" after the last one has
    /// fired; SetNextLine restores "roop".
    /// </summary>
    private                                      string stagingStatus            = "roop";
    /// <summary>
    /// Handshake with the challenge cue: staging sets "stop", the reveal loop sees it on its next
    /// frame, exits and sets "already". SuccessOrFailed also sets "already" before resuming. Any
    /// value other than "stop" lets the loop run.
    /// </summary>
    private                                      string stagingCoroutineState    = "go";
    /// <summary>
    /// "S" or "F" once a challenge is answered, handed to SentenceManager.writeJobIdToData at the
    /// end; if no challenge was answered it is left as it was.
    /// </summary>
    private                                      string SuccessOrFailedStr;

    /// <summary>
    /// The challenge cue assigns it with =, so it holds at most one handler; the handler blanks the
    /// challenge text when an answer is picked.
    /// </summary>
    private event System.Action destoryChallengeTextCallBackMethod;
    /// <summary>
    /// The "end-Resistance" and "special-Said" cues set it to destroy what they created.
    /// SpecialStagingCoroutine calls it and then nulls it, so each object is removed once.
    /// </summary>
    private event System.Action destorySpecialSaidBalloonCallBackMethod;

    /// <summary>
    /// Used both as the length of each panel tween and as the wait after it, so changing it keeps
    /// the two in step.
    /// </summary>
    float           animatePanelTime    = 0.35f;
    public GameObject effectPanel;
    /// <summary>
    /// Cached in Start and moved by OnUpdateEffectPanelPositionX on each tween update.
    /// </summary>
    RectTransform   effectPanelRectTransform;

    /// <summary>
    /// InitializeScenarios uses audioManager and effectPanelRectTransform, so this has to have run
    /// before it.
    /// </summary>
    private void Start() {
        // The object is found by its exact name; if none exists, Find returns null and
        // GetComponent throws.
        audioManager = GameObject.Find("AudioSource").GetComponent<AudioManager>();

        nextButton.SetActive(false);
        SorF_Button[0].SetActive(false);
        SorF_Button[1].SetActive(false);

        effectPanelRectTransform = effectPanel.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Entry point for a new story. The arrays are stored by reference, not copied, so the failure
    /// branch of SuccessOrFailed writes into the caller's scenarios and cue arrays.
    /// </summary>
    public void InitializeScenarios(string[] sentenceBox, string[][][] originStagingInfoBox, string[][][] originStagingStatusBox, string name, bool originButtonHash) {
        audioManager.StartRoadBGM();

        intervalForCharacterDisplay = DataManager.LoadData.intervalForCharacterDisplay;
        nameText.text               = name;
        lvText.text                 = "Lv0";
        buttonHash                  = originButtonHash;
        scenarios                   = sentenceBox;
        stagingInfoBox              = originStagingInfoBox;
        stagingStatusBox            = originStagingStatusBox;

        // SetNextLine has to run before the reveal so that currentText, the placeholder and the
        // line's cue indexes are ready.
        SetNextLine();
        StartCoroutine(ProgressiveViewSentence(0));
        // currentLv is not reset here, so after a replay this shows the level carried over rather
        // than the "Lv0" set above.
        lvText.text = "Lv" + currentLv.ToString();
    }

    /// <summary>
    /// Moves to the next line and resets the per-line progress and cue counters. Reading past the
    /// end of scenarios throws; PushButton and the reveal only advance while currentLine is below
    /// 4.
    /// </summary>
    private void SetNextLine() {
        currentLine ++;
        currentText               = scenarios[currentLine];
        FillCurrentText(currentText);

        lastUpdateCharacter       = -1;
        stagingInfoCount          = 0;
        stagingStatusCount        = 0;
        stagingStatus             = "roop";
    }

    /// <summary>
    /// Builds a same-length placeholder. First each ASCII letter or digit becomes a half-width
    /// space, then every character that is not a space becomes a full-width space, so existing
    /// spaces stay half-width. Example: "Ab 1あ" becomes four half-width spaces followed by one
    /// full-width space. The subtitle therefore keeps the full line's length in characters while it
    /// is revealed.
    /// </summary>
    private void FillCurrentText(string val) {
        currentTextSpace = Regex.Replace(val,            "[0-9a-zA-Z]", " ");
        currentTextSpace = Regex.Replace(currentTextSpace, "[^ ]",       "　");
    }

    public void PushButton() {
        nextButton.SetActive(false);
        if(currentLine < 4) {
            SetNextLine();
            StartCoroutine(ProgressiveViewSentence(0));
        } else {
            StartCoroutine(EndStagingCoroutine());
        }
    }

    /// <summary>
    /// With buttonHash true this handler means success and PushFaildRestartButton means failure;
    /// with it false the roles swap.
    /// </summary>
    public void PushRestartButton() {
        SuccessOrFailed(buttonHash);
    }

    public void PushFaildRestartButton() {
        // Same as SuccessOrFailed(!buttonHash).
        if(buttonHash) {
            SuccessOrFailed(false);
        } else {
            SuccessOrFailed(true);
        }
    }

    /// <summary>
    /// Resumes the reveal that the challenge cue halted. stagingCoroutineState is set first so the
    /// halted loop stays stopped. On failure, the text and cue slots are swapped before the reveal
    /// restarts, because ProgressiveViewSentence reads currentText and stagingInfoBox[currentLine]
    /// as it runs, and before CalculatesFinalLv, which sums slots 0 to 4 as they then stand.
    /// Restarting at lastUpdateCharacter keeps the shown part and skips cues at earlier counts.
    /// </summary>
    private void SuccessOrFailed(bool val) {
        stagingCoroutineState = "already";
        // The challenge cue assigned this in the same step that showed the choice buttons.
        destoryChallengeTextCallBackMethod();

        if(val) {
            audioManager.Challenge(2);
            SuccessOrFailedStr = "S";
            StartCoroutine(ProgressiveViewSentence(lastUpdateCharacter));
            CalculatesFinalLv();

            CurrentState.currentJob = CurrentState.currentPreJobGood + CurrentState.currentJob;
            SorF_Button[0].SetActive(false);
            SorF_Button[1].SetActive(false);
            StartCoroutine(staging("middle2-Success", "成功"));
        } else {
            audioManager.Challenge(3);
            SuccessOrFailedStr = "F";
            // The failure text replaces the line being revealed, and FillCurrentText rebuilds the
            // placeholder to its length.
            currentText = scenarios[5];
            FillCurrentText(currentText);

            // From here on, scenario slot 4 and cue slots 2 and 4 hold the failure versions, so
            // later lines reach them through the normal currentLine index.
            scenarios[4]              = scenarios[6];
            stagingInfoBox[2]         = stagingInfoBox[5];
            stagingStatusBox[2]       = stagingStatusBox[5];
            stagingInfoBox[4]         = stagingInfoBox[6];
            stagingStatusBox[4]       = stagingStatusBox[6];

            CurrentState.resultText   = scenarios[0] + scenarios[1] + scenarios[5] + scenarios[3] + scenarios[6];
            StartCoroutine(ProgressiveViewSentence(lastUpdateCharacter));
            CalculatesFinalLv();

            CurrentState.currentJob = CurrentState.currentPreJobBad + CurrentState.currentJob;
            SorF_Button[0].SetActive(false);
            SorF_Button[1].SetActive(false);
            StartCoroutine(staging("middle2-Failure", "失敗"));
        }
    }

    /// <summary>
    /// Adds the amount field of every status cue in slots 0 to 4 to finalLv, on top of what it
    /// already holds. Each entry needs a third field that parses as an integer, or int.Parse
    /// throws. Example: slots holding amounts 10, 5 and 3 add 18.
    /// </summary>
    void CalculatesFinalLv() {
        for(int i = 0; i < 5; i ++) {
            foreach(string[] part in stagingStatusBox[i]) {
                finalLv += int.Parse(part[2]);
            }
        }
    }

    /// <summary>
    /// Reveals currentText over time. With restartCount 0 it first prepares a fresh line; any other
    /// value resumes from that character count and leaves the scene in place. Each frame it draws
    /// the revealed prefix plus placeholders and fires matching cues. Once every character is drawn
    /// it advances, waits for the next button, runs the special sequence or ends. When the
    /// challenge cue sets "stop", the loop exits without reaching that choice, and the coroutine
    /// SuccessOrFailed starts makes it instead.
    /// </summary>
    IEnumerator ProgressiveViewSentence(int restartCount) {
        if(restartCount == 0) {
            // Slides the effect panel from 0 to two screen widths left while the previous scene is
            // swapped out.
            animatePanelBetweenSection(0, Screen.width * -2);
            yield return new WaitForSeconds(animatePanelTime);

            // Unity's null check is false before the first line and after destruction, so cleanup
            // runs only once a character exists. It removes that character and every object tagged
            // "StagingObj".
            if(chrIns) {
                Destroy(chrIns);

                GameObject[] objsWithTag = GameObject.FindGameObjectsWithTag("StagingObj");
                foreach(GameObject objWithTag in objsWithTag) {
                    Destroy(objWithTag);
                }
            }

            chrIns = CreateChr(currentLine);

            Vector3 chrPosition  = chrIns.transform.localPosition;
            // Depth follows the screen's aspect ratio. At 16:9 the ratio is about 1.778, giving
            // -53.8 + 4.6 × 1.778 ≈ -45.6.
            chrPosition.z        = -53.8f + 4.6f * ((float)Screen.width / (float)Screen.height);
            chrIns.transform.localPosition = chrPosition;

            // Second slide, from two to four screen widths left, to bring the new scene in.
            animatePanelBetweenSection(Screen.width * -2, Screen.width * -4);
            yield return new WaitForSeconds(animatePanelTime);

            // BestFitMethod is given the placeholder, which has the full line's length, while the
            // font is DataManager.azuki_s; the original font is put back afterwards.
            Font originFont      = subtitleText.font;
            subtitleText.font    = DataManager.azuki_s;
            ResultManager.BestFitMethod(subtitleText, currentTextSpace, false);
            subtitleText.font    = originFont;

            // After a replay the subtitle turns redder: green and blue drop by 0.2 per replay, so
            // count 1 gives (1, 0.8, 0.8) and count 3 gives (1, 0.4, 0.4).
            if(CurrentState.strongNewGameCount > 0) {
                subtitleText.color = new Color(1, 1 - 0.2f * CurrentState.strongNewGameCount, 1 - 0.2f * CurrentState.strongNewGameCount);
            }
        }

        if(CurrentState.smallCommentOnStaging != string.Empty) {
            if(currentLine == 0) StartCoroutine(staging("special-LeftBottomMegaphone",        CurrentState.smallCommentOnStaging));
            if(currentLine == 2) StartCoroutine(staging("special-RightBottomMegaphone",       CurrentState.smallCommentOnStaging));
            if(currentLine == 4) {
                StartCoroutine(staging("special-LeftBottomMegaphone",  CurrentState.smallCommentOnStaging));
                StartCoroutine(staging("special-RightBottomMegaphone", CurrentState.smallCommentOnStaging));
            }
        }

        // Only the characters still to show are timed. Example: a 20-character line at 0.05 s per
        // character takes 1 s from 0; resumed at 8, it takes 12 × 0.05 = 0.6 s.
        timeUntilDisplay      = (currentText.Length - restartCount) * intervalForCharacterDisplay;
        timeElapsed           = Time.time;

        // Ends once every character has been drawn, leaving lastUpdateCharacter equal to the text
        // length.
        while(currentText.Length > lastUpdateCharacter) {

            if(stagingCoroutineState == "stop") {
                stagingCoroutineState = "already";
                yield break;
            }

            // Linear progress over the remaining characters, offset by restartCount. Example:
            // resumed at 8 of 20 with 0.6 s in total, after 0.3 s this gives (int)(0.5 × 12) + 8 =
            // 14. Clamp01 caps progress at 1, and the check below caps the count at the length.
            int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * (currentText.Length - restartCount)) + restartCount;
            if(displayCharacterCount > currentText.Length) {
                displayCharacterCount = currentText.Length;
            }

            // Work is done only when at least one more character is due; frames between characters
            // only wait.
            if(displayCharacterCount > lastUpdateCharacter) {
                string textPart   = currentText.Substring(0, displayCharacterCount);
                // The placeholder tail starts at the same index, so the subtitle stays at the full
                // line length.
                string textSpacePart = currentTextSpace.Substring(displayCharacterCount);

                subtitleText.text = textPart + textSpacePart;

                lastUpdateCharacter = displayCharacterCount;

                // A cue fires when its count string equals the current count exactly. An entry
                // labelled "stop" never fires, and because the index moves only inside this branch
                // it also holds back every later entry on the line. Index 0 is read
                // unconditionally, so each line needs at least one info entry.
                if(displayCharacterCount.ToString() == stagingInfoBox[currentLine][stagingInfoCount][0] && stagingInfoBox[currentLine][stagingInfoCount][1] != "stop") {

                    string label       = stagingInfoBox[currentLine][stagingInfoCount][1];
                    string mainWord    = stagingInfoBox[currentLine][stagingInfoCount][2];
                    string subWord     = null;
                    // Entries with only three fields pass a null sub word.
                    if(stagingInfoBox[currentLine][stagingInfoCount].Length >= 4) {
                        subWord        = stagingInfoBox[currentLine][stagingInfoCount][3];
                    }

                    // StartCoroutine runs the staging up to its first yield at once, so the
                    // challenge cue's "stop" is already set when this frame ends.
                    StartCoroutine(staging(label, mainWord, subWord));

                    // The index stops at the last entry rather than running past the end.
                    if(stagingInfoBox[currentLine].Length - 1 != stagingInfoCount) {
                        stagingInfoCount ++;
                    }
                }

                // All status cues whose threshold has been reached fire in the same frame.
                // Example: with thresholds 3, 3 and 10 and the count jumping to 5, the first two
                // fire and the index waits on the third until the count reaches 10. Firing the
                // last entry sets "break", so none fire again on this line. Each line needs at
                // least one status entry.
                if(displayCharacterCount >= int.Parse(stagingStatusBox[currentLine][stagingStatusCount][1]) && stagingStatus == "roop") {
                    do {
                        StartCoroutine(PlusStatusCoroutine(stagingStatusBox[currentLine][stagingStatusCount]));

                        if(stagingStatusBox[currentLine].Length - 1 != stagingStatusCount) {
                            stagingStatusCount ++;
                        } else {
                            stagingStatus = "break";
                            break;
                        }
                    } while(displayCharacterCount >= int.Parse(stagingStatusBox[currentLine][stagingStatusCount][1]));
                }
            }

            yield return null;
        }

        // Each finished line lowers the probability by 50 while no replay has happened, so five
        // lines take off 250.
        if(CurrentState.strongNewGameCount == 0) {
            CurrentState.strongNewGameProbability -= 50;
        }

        // After the last line, a probability above 50 without CurrentState.specialName starts the
        // special sequence instead of the normal ending.
        if(currentLine == 4 && CurrentState.strongNewGameProbability > 50f && ! CurrentState.specialName) {
            StartCoroutine(SpecialStagingCoroutine());
        } else {
            if(DataManager.LoadData.mustPushNextButton) {
                nextButton.SetActive(true);
                nextButton.transform.SetAsLastSibling();
            } else if(currentLine < 4) {
                yield return new WaitForSeconds(animatePanelTime);
                SetNextLine();
                StartCoroutine(ProgressiveViewSentence(0));
            } else {
                yield return new WaitForSeconds(1.0f);
                StartCoroutine(EndStagingCoroutine());
            }
        }
    }

    /// <summary>
    /// Records the outcome and fades the sound. After 1 s it publishes currentLv and has
    /// MainManager show the result. The panel slid here belongs to MainManager, not to this class.
    /// </summary>
    IEnumerator EndStagingCoroutine() {
        // SuccessOrFailedStr is passed as it stands, whether or not a challenge was answered.
        GetComponent<SentenceManager>().writeJobIdToData(SuccessOrFailedStr);

        MainManager mainManager = GameObject.Find("MainManager").GetComponent<MainManager>();
        audioManager.WhiteOut(2);
        mainManager.animatePanelBetweenSection(0, Screen.width * -2);
        yield return new WaitForSeconds(1.0f);
        CurrentState.currentLv  = currentLv;
        mainManager.ViewResult();
    }

    IEnumerator SpecialStagingCoroutine() {
        yield return new WaitForSeconds(1.0f);
        // Removes what end-Resistance left, if anything, before the balloon appears.
        if(destorySpecialSaidBalloonCallBackMethod != null) {
            destorySpecialSaidBalloonCallBackMethod();
            destorySpecialSaidBalloonCallBackMethod = null;
        }

        // This cue sets the destroy callback to remove its own balloon, which the second clear
        // below uses.
        StartCoroutine(staging("special-Said", "こんな人生……"));

        yield return new WaitForSeconds(1.0f);

        if(CurrentState.strongNewGameProbability > 75f) StartCoroutine(staging("special-Bar", string.Empty));

        // The second clear removes the "special-Said" balloon a second after it appeared.
        yield return new WaitForSeconds(1.0f);

        if(destorySpecialSaidBalloonCallBackMethod != null) {
            destorySpecialSaidBalloonCallBackMethod();
            destorySpecialSaidBalloonCallBackMethod = null;
        }

        // Three replies by band: 100 and up, above 80, and the rest.
        if(CurrentState.strongNewGameProbability >= 100f) {
            StartCoroutine(staging("middle1-Said", "嫌だ！！"));
        } else if(CurrentState.strongNewGameProbability > 80f) {
            StartCoroutine(staging("middle1-Said", "まあいっか……"));
        } else {
            StartCoroutine(staging("middle1-Said", "悪くないね……"));
        }

        yield return new WaitForSeconds(1.0f);

        if(CurrentState.strongNewGameProbability < 100f) {
            StartCoroutine(EndStagingCoroutine());
        } else {
            CurrentState.strongNewGameCount ++;

            // Higher probabilities give lower positions: 200 and up gives 1, the 175, 150 and 125
            // bands give 2, 3 and 4, and below 125 gives 5.
            int returnPosition = 0;
            if(CurrentState.strongNewGameProbability >= 200f) {
                returnPosition = 1;
                StartCoroutine(staging("special-OneMore", "ぜんぶもどる"));
            } else if(CurrentState.strongNewGameProbability >= 175f) {
                returnPosition = 2;
                StartCoroutine(staging("special-OneMore", "よっつもどる"));
            } else if(CurrentState.strongNewGameProbability >= 150f) {
                returnPosition = 3;
                StartCoroutine(staging("special-OneMore", "みっつもどる"));
            } else if(CurrentState.strongNewGameProbability >= 125f) {
                returnPosition = 4;
                StartCoroutine(staging("special-OneMore", "ふたつもどる"));
            } else {
                returnPosition = 5;
                StartCoroutine(staging("special-OneMore", "ひとつもどる"));
            }

            // Leaves the "special-OneMore" cue on screen before the restart.
            yield return new WaitForSeconds(1.8f);

            CurrentState.strongNewGameProbability -= 200;

            currentLine = returnPosition - 2;

            // The new name joins CurrentState.name and the replay count just incremented.
            GameObject.Find("MainManager").GetComponent<MainManager>().CreateHashForName(
                "強" + CurrentState.name + CurrentState.strongNewGameCount.ToString() + "回回"
            );

            GetComponent<SentenceManager>().StartMethod(returnPosition);
        }
    }

    /// <summary>
    /// Tweens a float linearly from from to to over animatePanelTime with iTween. iTween reports
    /// each value by sending the message "OnUpdateEffectPanelPositionX" to this GameObject, so that
    /// method's name has to match the string here.
    /// </summary>
    void animatePanelBetweenSection(float from, float to) {
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", animatePanelTime, "easeType", "linear", "onupdate", "OnUpdateEffectPanelPositionX"));
    }
    /// <summary>
    /// Moves the effect panel horizontally only; y stays at 0.
    /// </summary>
    void OnUpdateEffectPanelPositionX(float val) {
        effectPanelRectTransform.anchoredPosition = new Vector2(val, 0f);
    }

    GameObject  chrIns;
    public GameObject chrBaby;
    public GameObject chrMini;
    public GameObject chrNormal;
    public GameObject chrBig;

    GameObject  CreateChr(int chrNumber) {
        switch(chrNumber) {
            case 0: return Instantiate(chrBaby);
            case 1: return Instantiate(chrMini);
            case 2: return Instantiate(chrNormal);
            case 3: return Instantiate(chrNormal);
            case 4: return Instantiate(chrBig);
        }
        return Instantiate(chrBaby);
    }

    /// <summary>
    /// Every UI prefab the staging cues spawn is parented here.
    /// </summary>
    public Canvas testCanvas;

    public GameObject chrParent;

    public GameObject nonChrPlaceCylinder;
    public GameObject nonChrDreamPlaceCube;
    public GameObject nonChrEnemySphereWrap;
    public GameObject nonChrPowerCube;

    public GameObject startMegaphonePanel;
    public GameObject startSelfNamePanel;
    public GameObject startParentNamePanel;
    public GameObject startBalloonHekomiPanel;
    public GameObject startPlaceNamePanel;

    public GameObject middle1MegaphonePanel;
    public GameObject middle1DreamPlacePanel;
    public GameObject middle1SelfNamePanel;
    public GameObject middle1BalloonTuyomePanel;
    public GameObject middle1EnemyNamePanel;
    public GameObject middle1BalloonSouzouPanel;

    public GameObject middle2BalloonKidukiPanel;
    public GameObject middle2ChallengeText;
    public GameObject middle2EnemyNamePanel;
    public GameObject middle2MegaphoneMaketaPanel;
    public GameObject middle2MegaphonePanel;
    public GameObject middle2MegaphoneThanksPanel;
    public GameObject middle2PowerPanel;
    public GameObject middle2SuccessText;

    public GameObject middle3BalloonKidukiPanel;
    public GameObject middle3BalloonSouzouPanel;
    public GameObject middle3DreamPlacePanel;
    public GameObject middle3EnemyNamePanel;
    public GameObject middle3MegaphoneTatakauPanel;
    public GameObject middle3PlaceNamePanel;
    public GameObject middle3PowerPanel;
    public GameObject middle3SasageruImg;

    public GameObject endCongratulationWrap;
    public GameObject endEnemyNamePanel;
    public GameObject endLifePanel;
    public GameObject endMegaphoneTatakauPanel;
    public GameObject endPlaceNamePanel;
    public GameObject endPowerPanel;
    public GameObject endTeikouImg;

    public GameObject LeftBottomMegaphone;
    public GameObject RightBottomMegaphone;

    public GameObject specialEmergencyBar;
    public GameObject specialOneMoreText;

    public GameObject statusText;
    public Canvas     statusTextParent;

    /// <summary>
    /// Shared by all instances and built on first use by staging.
    /// </summary>
    static Dictionary<string, int> stagingLabelIndex;

    /// <summary>
    /// Plays one staging cue by label; unknown or null labels do nothing. Each case plays a sound,
    /// spawns prefabs, parents UI ones to testCanvas with their local layout kept, sets their text
    /// and grows them from zero over 0.5 s. Waits of 0.5 s play the steps one after another. Only
    /// the two destroy callbacks remove anything created here; ProgressiveViewSentence removes
    /// objects tagged "StagingObj" at each new line.
    /// </summary>
    IEnumerator staging(string labelName, string mainWord, string subWord = null) {
        if(labelName == null) yield break;
        // The capacity 29 matches the entry count. Each label's number selects the switch case
        // with the same number, so the two have to be changed together.
        if(stagingLabelIndex == null) stagingLabelIndex = new Dictionary<string, int>(29) {
            { "start-Megaphone",  0 },
            { "start-Brother",    1 },
            { "start-Parent",     2 },
            { "start-Place",      3 },
            {"middle1-SelfName",  4 },
            {     "middle1-Said", 5 },
            {"middle1-DreamPlace",6 },
            {"middle1-Enemy",     7 },
            {"middle2-Challenge", 8 },
            {"middle2-Success",   9 },
            {"middle2-Failure",  10 },
            {"middle2-Discovery",11 },
            {   "middle2-Favor", 12 },
            {   "middle2-Lose",  13 },
            {  "middle3-Battle", 14 },
            { "middle3-Devote",  15 },
            {   "middle3-Walk",  16 },
            {"middle3-Confidence",17},
            {      "end-Power",  18 },
            {      "end-Place",  19 },
            {     "end-Except",  20 },
            { "end-Resistance",  21 },
            {        "end-Job",  22 },
            {       "end-Life",  23 },
            {"special-LeftBottomMegaphone", 24},
            {"special-RightBottomMegaphone",25},
            {"special-Bar",      26 },
            {"special-Said",     27 },
            {"special-OneMore",  28 },
        };
        int index;
        if(!stagingLabelIndex.TryGetValue(labelName, out index))
            yield break;
        switch (index) {
        case 0: {
            audioManager.Staging(3);

            GameObject megaphoneIns = Instantiate(startMegaphonePanel);
            megaphoneIns.transform.SetParent(testCanvas.transform, false);

            // After a replay, the main word is replaced by a fixed string.
            if(CurrentState.strongNewGameCount > 0) {
                mainWord = "ﾅﾝｶｼｯﾃﾙ!";
            }

            megaphoneIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(megaphoneIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 1: {
            audioManager.Staging(2);

            GameObject chrBrotherIns = Instantiate(chrParent);
            Vector3 chrBrotherInsPosition = chrBrotherIns.transform.localPosition;
            // 3D models are not parented to the canvas, and their depth follows the aspect ratio.
            // At 16:9: 9 - 5.13 × 1.778 ≈ -0.12.
            chrBrotherInsPosition.z = 9f - 5.13f * ((float)Screen.width / (float)Screen.height);
            chrBrotherIns.transform.localPosition = chrBrotherInsPosition;

            // The prefab needs a child named exactly "test_car_base2_big"; otherwise Find returns
            // null and .gameObject throws.
            iTween.ScaleFrom(chrBrotherIns.transform.Find("test_car_base2_big").gameObject, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject brotherNameIns = Instantiate(startParentNamePanel);
            brotherNameIns.transform.SetParent(testCanvas.transform, false);
            // ConvertTategaki stacks the characters one per line.
            brotherNameIns.GetComponentInChildren<Text>().text = ConvertTategaki(mainWord);

            iTween.ScaleFrom(brotherNameIns, Vector3.zero, 0.5f);

            GameObject startBrSelfNameIns = Instantiate(startSelfNamePanel);
            startBrSelfNameIns.transform.SetParent(testCanvas.transform, false);
            startBrSelfNameIns.GetComponentInChildren<Text>().text = "兄" + System.Environment.NewLine + "弟";

            iTween.ScaleFrom(startBrSelfNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject baloonHekomiIns = Instantiate(startBalloonHekomiPanel);
            baloonHekomiIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(baloonHekomiIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 2: {
            audioManager.Staging(2);

            GameObject chrParentIns = Instantiate(chrParent);
            Vector3 chrParentInsPosition = chrParentIns.transform.localPosition;
            chrParentInsPosition.z = 9f - 5.13f * ((float)Screen.width / (float)Screen.height);
            chrParentIns.transform.localPosition = chrParentInsPosition;

            iTween.ScaleFrom(chrParentIns.transform.Find("test_car_base2_big").gameObject, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject parentNameIns = Instantiate(startParentNamePanel);
            parentNameIns.transform.SetParent(testCanvas.transform, false);
            parentNameIns.GetComponentInChildren<Text>().text = ConvertTategaki(mainWord);

            iTween.ScaleFrom(parentNameIns, Vector3.zero, 0.5f);

            // This self-name panel keeps its prefab text, unlike the brother case, which sets it.
            GameObject startPaSelfNameIns = Instantiate(startSelfNamePanel);
            startPaSelfNameIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(startPaSelfNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject parentBaloonHekomiIns = Instantiate(startBalloonHekomiPanel);
            parentBaloonHekomiIns.transform.SetParent(testCanvas.transform, false);
            parentBaloonHekomiIns.GetComponentInChildren<Text>().text = "父です";

            iTween.ScaleFrom(parentBaloonHekomiIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 3: {
            audioManager.Staging(2);

            GameObject startPlaceIns = Instantiate(nonChrPlaceCylinder);
            iTween.ScaleFrom(startPlaceIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject placeNameIns = Instantiate(startPlaceNamePanel);
            placeNameIns.transform.SetParent(testCanvas.transform, false);
            placeNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(placeNameIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 4: {
            GameObject middle1SelfNameIns = Instantiate(middle1SelfNamePanel);
            middle1SelfNameIns.transform.SetParent(testCanvas.transform, false);
            middle1SelfNameIns.GetComponentInChildren<Text>().text = ConvertTategaki(mainWord);

            iTween.ScaleFrom(middle1SelfNameIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 5: {
            audioManager.Staging(1);

            GameObject middle1SaidBalloonIns = Instantiate(middle1BalloonTuyomePanel);
            middle1SaidBalloonIns.transform.SetParent(testCanvas.transform, false);
            middle1SaidBalloonIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle1SaidBalloonIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 6: {
            audioManager.Staging(2);

            GameObject middle1DreamPlaceIns = Instantiate(nonChrDreamPlaceCube);

            Vector3 middle1DreamPlaceInsPosition = middle1DreamPlaceIns.transform.localPosition;
            // At 16:9: -48.7 - 6.3 × 1.778 ≈ -59.9.
            middle1DreamPlaceInsPosition.z = -48.7f - 6.3f * ((float)Screen.width / (float)Screen.height);
            middle1DreamPlaceIns.transform.localPosition = middle1DreamPlaceInsPosition;

            iTween.ScaleFrom(middle1DreamPlaceIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle1PlaceNameIns = Instantiate(middle1DreamPlacePanel);
            middle1PlaceNameIns.transform.SetParent(testCanvas.transform, false);
            middle1PlaceNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle1PlaceNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject middle1SouzouIns = Instantiate(middle1BalloonSouzouPanel);
            middle1SouzouIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle1SouzouIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 7: {
            audioManager.Staging(2);

            GameObject middle1EnemyIns = Instantiate(nonChrEnemySphereWrap);

            Vector3 middle1EnemyInsPosition = middle1EnemyIns.transform.localPosition;
            // At 16:9: -52.3 - 6.8 × 1.778 ≈ -64.4.
            middle1EnemyInsPosition.z = -52.3f - 6.8f * ((float)Screen.width / (float)Screen.height);
            middle1EnemyIns.transform.localPosition = middle1EnemyInsPosition;

            iTween.ScaleFrom(middle1EnemyIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle1EnemyNameIns = Instantiate(middle1EnemyNamePanel);
            middle1EnemyNameIns.transform.SetParent(testCanvas.transform, false);
            middle1EnemyNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle1EnemyNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle1MegaphoneIns = Instantiate(middle1MegaphonePanel);
            middle1MegaphoneIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle1MegaphoneIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 8: {
            // Set before any yield, so it is in place when StartCoroutine returns and the reveal
            // loop exits on its next frame.
            stagingCoroutineState = "stop";

            audioManager.Challenge(1);

            GameObject middle2ChallengeTextIns = Instantiate(middle2ChallengeText);
            middle2ChallengeTextIns.GetComponentInChildren<Text>().text = "挑戦";
            middle2ChallengeTextIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle2ChallengeTextIns, Vector3.zero, 0.5f);
            // Replaces any earlier handler. SuccessOrFailed invokes it, and the choice buttons
            // that lead there are shown only below, after this assignment.
            destoryChallengeTextCallBackMethod = ()=> {
                if(middle2ChallengeTextIns.activeSelf) {
                    middle2ChallengeTextIns.GetComponentInChildren<Text>().text = string.Empty;
                }
            };

            SorF_Button[0].SetActive(true);
            SorF_Button[1].SetActive(true);

            // Example: currentLv 40 gives 40 % 13 = 1, and 40 / 3 = 13, 13 % 13 = 0. TEXT must
            // hold at least 13 entries.
            int rand1 = currentLv % 13;
            int rand2 = currentLv / 3 % 13;

            SorF_Button[0].GetComponentInChildren<Text>().text = ConstBalloon.Fight.TEXT[rand1];
            SorF_Button[1].GetComponentInChildren<Text>().text = ConstBalloon.Fight.TEXT[rand2];

            yield return new WaitForSeconds(1.5f);

            // Only shrinks the text; the object stays, and the callback can still blank it.
            iTween.ScaleTo(middle2ChallengeTextIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 9: {
            GameObject middle2SuccessTextIns = Instantiate(middle2ChallengeText);
            middle2SuccessTextIns.transform.SetParent(testCanvas.transform, false);
            middle2SuccessTextIns.GetComponentInChildren<Text>().text = "成功";

            iTween.ScaleFrom(middle2SuccessTextIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(1.5f);

            iTween.ScaleTo(middle2SuccessTextIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 10: {
            GameObject middle2FailureTextIns = Instantiate(middle2ChallengeText);
            middle2FailureTextIns.transform.SetParent(testCanvas.transform, false);
            middle2FailureTextIns.GetComponentInChildren<Text>().text = "失敗";

            iTween.ScaleFrom(middle2FailureTextIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(1.5f);

            iTween.ScaleTo(middle2FailureTextIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 11: {
            audioManager.Staging(3);

            GameObject middle2MegaphoneIns = Instantiate(middle2MegaphonePanel);
            middle2MegaphoneIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle2MegaphoneIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject middle2KidukiIns = Instantiate(middle2BalloonKidukiPanel);
            middle2KidukiIns.transform.SetParent(testCanvas.transform, false);
            middle2KidukiIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle2KidukiIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 12: {
            audioManager.Staging(2);

            GameObject middle2PowerIns = Instantiate(nonChrPowerCube);

            Vector3 middle2PowerInsPosition = middle2PowerIns.transform.localPosition;
            // At 16:9: -54 - 4.6 × 1.778 ≈ -62.2.
            middle2PowerInsPosition.z = -54f - 4.6f * ((float)Screen.width / (float)Screen.height);
            middle2PowerIns.transform.localPosition = middle2PowerInsPosition;

            iTween.ScaleFrom(middle2PowerIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject powerIns = Instantiate(middle2PowerPanel);
            powerIns.transform.SetParent(testCanvas.transform, false);
            powerIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(powerIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle2MegaphoneThanksIns = Instantiate(middle2MegaphoneThanksPanel);
            middle2MegaphoneThanksIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle2MegaphoneThanksIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 13: {
            audioManager.Staging(2);

            GameObject middle2EnemyIns = Instantiate(nonChrEnemySphereWrap);

            Vector3 middle2EnemyInsPosition = middle2EnemyIns.transform.localPosition;
            middle2EnemyInsPosition.z = -52.3f - 6.8f * ((float)Screen.width / (float)Screen.height);
            middle2EnemyIns.transform.localPosition = middle2EnemyInsPosition;

            iTween.ScaleFrom(middle2EnemyIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle2EnemyNameIns = Instantiate(middle2EnemyNamePanel);
            middle2EnemyNameIns.transform.SetParent(testCanvas.transform, false);
            middle2EnemyNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle2EnemyNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle2MegaphoneMaketaIns = Instantiate(middle2MegaphoneMaketaPanel);
            middle2MegaphoneMaketaIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle2MegaphoneMaketaIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 14: {
            audioManager.Staging(2);

            GameObject middle3EnemyIns = Instantiate(nonChrEnemySphereWrap);

            Vector3 middle3EnemyInsPosition = middle3EnemyIns.transform.localPosition;
            middle3EnemyInsPosition.z = -52.3f - 6.8f * ((float)Screen.width / (float)Screen.height);
            middle3EnemyIns.transform.localPosition = middle3EnemyInsPosition;

            iTween.ScaleFrom(middle3EnemyIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle3EnemyNameIns = Instantiate(middle3EnemyNamePanel);
            middle3EnemyNameIns.transform.SetParent(testCanvas.transform, false);
            middle3EnemyNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle3EnemyNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle3MegaphoneTatakauIns = Instantiate(middle3MegaphoneTatakauPanel);
            middle3MegaphoneTatakauIns.transform.SetParent(testCanvas.transform, false);
            middle3MegaphoneTatakauIns.GetComponentInChildren<Text>().text = "ﾀﾀｶｳ!";

            iTween.ScaleFrom(middle3MegaphoneTatakauIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 15: {
            audioManager.Staging(2);

            GameObject middle3DreamPlaceIns = Instantiate(nonChrDreamPlaceCube);

            Vector3 middle3DreamPlaceInsPosition = middle3DreamPlaceIns.transform.localPosition;
            middle3DreamPlaceInsPosition.z = -48.7f - 6.3f * ((float)Screen.width / (float)Screen.height);
            middle3DreamPlaceIns.transform.localPosition = middle3DreamPlaceInsPosition;

            iTween.ScaleFrom(middle3DreamPlaceIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle3DreamPlaceNameIns = Instantiate(middle3DreamPlacePanel);
            middle3DreamPlaceNameIns.transform.SetParent(testCanvas.transform, false);
            middle3DreamPlaceNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle3DreamPlaceNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle3SasageruImgIns = Instantiate(middle3SasageruImg);
            middle3SasageruImgIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle3SasageruImgIns, Vector3.zero, 0.5f);

            audioManager.Staging(3);

            GameObject middle3MegaphoneSasageruIns = Instantiate(middle3MegaphoneTatakauPanel);
            middle3MegaphoneSasageruIns.transform.SetParent(testCanvas.transform, false);
            middle3MegaphoneSasageruIns.GetComponentInChildren<Text>().text = "ｻｻｹﾞﾙ!";

            iTween.ScaleFrom(middle3MegaphoneSasageruIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 16: {
            audioManager.Staging(2);

            GameObject middle3PlaceIns = Instantiate(nonChrPlaceCylinder);
            iTween.ScaleFrom(middle3PlaceIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle3PlaceNameIns = Instantiate(middle3PlaceNamePanel);
            middle3PlaceNameIns.transform.SetParent(testCanvas.transform, false);
            middle3PlaceNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle3PlaceNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle3MegaphoneTekutekuIns = Instantiate(middle3MegaphoneTatakauPanel);
            middle3MegaphoneTekutekuIns.transform.SetParent(testCanvas.transform, false);
            middle3MegaphoneTekutekuIns.GetComponentInChildren<Text>().text = "ﾃｸﾃｸ!";

            iTween.ScaleFrom(middle3MegaphoneTekutekuIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject middle3BalloonKidukiIns = Instantiate(middle3BalloonKidukiPanel);
            middle3BalloonKidukiIns.transform.SetParent(testCanvas.transform, false);
            // Uses the optional fourth cue field, which is null when the entry has only three.
            middle3BalloonKidukiIns.GetComponentInChildren<Text>().text = subWord;

            iTween.ScaleFrom(middle3BalloonKidukiIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 17: {
            audioManager.Staging(2);

            GameObject middle3PowerIns = Instantiate(nonChrPowerCube);

            Vector3 middle3PowerInsPosition = middle3PowerIns.transform.localPosition;
            middle3PowerInsPosition.z = -54f - 4.6f * ((float)Screen.width / (float)Screen.height);
            middle3PowerIns.transform.localPosition = middle3PowerInsPosition;

            iTween.ScaleFrom(middle3PowerIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject middle3PowerNameIns = Instantiate(middle3PowerPanel);
            middle3PowerNameIns.transform.SetParent(testCanvas.transform, false);
            middle3PowerNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(middle3PowerNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(1);

            GameObject middle3BalloonSouzouIns = Instantiate(middle3BalloonSouzouPanel);
            middle3BalloonSouzouIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle3BalloonSouzouIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject middle3MegaphoneMakenaiIns = Instantiate(middle3MegaphoneTatakauPanel);
            middle3MegaphoneMakenaiIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(middle3MegaphoneMakenaiIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 18: {
            audioManager.Staging(2);

            GameObject endPowerIns = Instantiate(nonChrPowerCube);

            Vector3 endPowerInsPosition = endPowerIns.transform.localPosition;
            endPowerInsPosition.z = -54f - 4.6f * ((float)Screen.width / (float)Screen.height);
            endPowerIns.transform.localPosition = endPowerInsPosition;

            iTween.ScaleFrom(endPowerIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject endPowerNameIns = Instantiate(endPowerPanel);
            endPowerNameIns.transform.SetParent(testCanvas.transform, false);
            endPowerNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(endPowerNameIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 19: {
            audioManager.Staging(2);

            GameObject endPlaceIns = Instantiate(nonChrPlaceCylinder);
            iTween.ScaleFrom(endPlaceIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject endPlaceNameIns = Instantiate(endPlaceNamePanel);
            endPlaceNameIns.transform.SetParent(testCanvas.transform, false);
            endPlaceNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(endPlaceNameIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 20: {
            audioManager.Staging(2);

            GameObject  endExEnemyIns = Instantiate(nonChrEnemySphereWrap);

            Vector3     endExEnemyInsPosition = endExEnemyIns.transform.localPosition;
            endExEnemyInsPosition.z  = -52.3f - 6.8f * ((float)Screen.width / (float)Screen.height);
            endExEnemyIns.transform.localPosition = endExEnemyInsPosition;

            iTween.ScaleFrom(endExEnemyIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject   endExEnemyNameIns = Instantiate(endEnemyNamePanel);
            endExEnemyNameIns.transform.SetParent(testCanvas.transform, false);
            endExEnemyNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(endExEnemyNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            // The enemy and its name shrink away as the power cube appears, and the second power
            // panel shows the sub word.
            iTween.ScaleTo(endExEnemyIns, Vector3.zero, 0.5f);
            iTween.ScaleTo(endExEnemyNameIns, Vector3.zero, 0.5f);

            audioManager.Staging(2);

            GameObject   endExPowerIns = Instantiate(nonChrPowerCube);

            Vector3      endExPowerInsPosition = endExPowerIns.transform.localPosition;
            endExPowerInsPosition.z = -54f - 4.6f * ((float)Screen.width / (float)Screen.height);
            endExPowerIns.transform.localPosition = endExPowerInsPosition;

            iTween.ScaleFrom(endExPowerIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            audioManager.Staging(3);

            GameObject endMegaphoneDoudaIns = Instantiate(endMegaphoneTatakauPanel);
            endMegaphoneDoudaIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(endMegaphoneDoudaIns, Vector3.zero, 0.5f);

            GameObject endExPowerNameIns = Instantiate(endPowerPanel);
            endExPowerNameIns.transform.SetParent(testCanvas.transform, false);
            endExPowerNameIns.GetComponentInChildren<Text>().text = subWord;

            iTween.ScaleFrom(endExPowerNameIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 21: {
            audioManager.Staging(2);

            GameObject   endReEnemyIns = Instantiate(nonChrEnemySphereWrap);

            Vector3      endReEnemyInsPosition = endReEnemyIns.transform.localPosition;
            endReEnemyInsPosition.z = -52.3f - 6.8f * ((float)Screen.width / (float)Screen.height);
            endReEnemyIns.transform.localPosition = endReEnemyInsPosition;

            iTween.ScaleFrom(endReEnemyIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject endReEnemyNameIns = Instantiate(endEnemyNamePanel);
            endReEnemyNameIns.transform.SetParent(testCanvas.transform, false);
            endReEnemyNameIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(endReEnemyNameIns, Vector3.zero, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GameObject endTeikouImgIns = Instantiate(endTeikouImg);
            endTeikouImgIns.transform.SetParent(testCanvas.transform, false);

            iTween.ScaleFrom(endTeikouImgIns, Vector3.zero, 0.5f);
            // SpecialStagingCoroutine calls and clears this, removing the image at the start of
            // the special sequence.
            destorySpecialSaidBalloonCallBackMethod = () => {
                Destroy(endTeikouImgIns);
            };
        }
        yield break;
        case 22: {
            audioManager.Staging(4);

            GameObject endPoJobIns = Instantiate(endCongratulationWrap);
            endPoJobIns.transform.SetParent(testCanvas.transform, false);
            endPoJobIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(endPoJobIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 23: {
            audioManager.Staging(5); // end-Life

            GameObject endPoLifeIns = Instantiate(endLifePanel);
            endPoLifeIns.transform.SetParent(testCanvas.transform, false);
            endPoLifeIns.GetComponentInChildren<Text>().text = ConvertTategaki(mainWord);

            iTween.ScaleFrom(endPoLifeIns, Vector3.zero, 0.5f);
        }
        yield break;
        case 24: {
            // The corner megaphones appear without sound or scale animation; the text is set
            // before parenting.
            GameObject LeftBottomMegaphoneIns = Instantiate(LeftBottomMegaphone);
            LeftBottomMegaphoneIns.GetComponentInChildren<Text>().text = mainWord;
            LeftBottomMegaphoneIns.transform.SetParent(testCanvas.transform, false);
        }
        yield break;
        case 25: {
            GameObject RightBottomMegaphoneIns = Instantiate(RightBottomMegaphone);
            RightBottomMegaphoneIns.GetComponentInChildren<Text>().text = mainWord;
            RightBottomMegaphoneIns.transform.SetParent(testCanvas.transform, false);
        }
        yield break;
        case 26: {
            audioManager.StrongNewGameSE(1);

            GameObject specialEmergencyBarIns = Instantiate(specialEmergencyBar);
            specialEmergencyBarIns.transform.SetParent(testCanvas.transform, false);
        }
        yield break;
        case 27: {
            audioManager.Staging(1);

            GameObject specialSaidBalloonIns = Instantiate(middle1BalloonTuyomePanel);
            specialSaidBalloonIns.transform.SetParent(testCanvas.transform, false);
            specialSaidBalloonIns.GetComponentInChildren<Text>().text = mainWord;

            iTween.ScaleFrom(specialSaidBalloonIns, Vector3.zero, 0.5f);
            // Overwrites any handler from end-Resistance; SpecialStagingCoroutine uses it to
            // remove this balloon a second later.
            destorySpecialSaidBalloonCallBackMethod = () => {
                Destroy(specialSaidBalloonIns);
            };
        }
        yield break;
        case 28: {
            audioManager.StrongNewGameSE(2);

            GameObject specialOneMoreTextIns = Instantiate(specialOneMoreText);
            specialOneMoreTextIns.transform.SetParent(testCanvas.transform, false);

            // Children are found by the exact names "Text (1)" to "Text (5)"; the last one shows
            // the word chosen by SpecialStagingCoroutine.
            ResultManager.BestFitMethod(specialOneMoreTextIns.transform.Find("Text (1)").GetComponent<Text>(), "も", true);
            ResultManager.BestFitMethod(specialOneMoreTextIns.transform.Find("Text (2)").GetComponent<Text>(), "う", true);
            ResultManager.BestFitMethod(specialOneMoreTextIns.transform.Find("Text (3)").GetComponent<Text>(), "いっ", true);
            ResultManager.BestFitMethod(specialOneMoreTextIns.transform.Find("Text (4)").GetComponent<Text>(), "かい", true);
            ResultManager.BestFitMethod(specialOneMoreTextIns.transform.Find("Text (5)").GetComponent<Text>(), mainWord, true);
        }
        yield break;
        }
    }

    /// <summary>
    /// Shows one status gain as a coloured label that flies in from a random point, then adds the
    /// amount to currentLv and refreshes the level label. The level therefore lags the cue by the
    /// whole animation, 0.75 to 1.95 s.
    /// </summary>
    IEnumerator PlusStatusCoroutine(string[] stagingStatusPart) {
        audioManager.PopUpStatus(1);

        GameObject statusTextIns = Instantiate(statusText);
        Text textCompornent = statusTextIns.GetComponentInChildren<Text>();
        // The colour is picked by the exact amount string; any other amount keeps the prefab's
        // colour.
        if(stagingStatusPart[2] == "5000") {
            textCompornent.color = new Color(0.2980392f, 0.6862745f, 0.3137254f); // #4caf50
        } else if(stagingStatusPart[2] == "1000") {
            textCompornent.color = new Color(0, 0.737254f, 0.831372f); // #00bcd4
        } else if(stagingStatusPart[2] == "200") {
            textCompornent.color = new Color(0.050980393f, 0.2784314f, 0.6313726f); // #0d47a1
        } else if(stagingStatusPart[2] == "80") {
            textCompornent.color = new Color(0.08235294f, 0.39607844f, 0.7529412f); // #1565c0
        } else if(stagingStatusPart[2] == "40") {
            textCompornent.color = new Color(0.09803922f, 0.4627451f, 0.8235294f); // #1976d2
        } else if(stagingStatusPart[2] == "20") {
            textCompornent.color = new Color(0.11764706f, 0.53333336f, 0.8980392f); // #1e88e5
        } else if(stagingStatusPart[2] == "10") {
            textCompornent.color = new Color(0.95686275f, 0.2627451f, 0.21176471f); // #f44336
        } else if(stagingStatusPart[2] == "7") {
            textCompornent.color = new Color(0.9372549f, 0.3254902f, 0.3137255f); // #ef5350
        } else if(stagingStatusPart[2] == "5") {
            textCompornent.color = new Color(0.8980392f, 0.4509804f, 0.4509804f); // #e57373
        } else if(stagingStatusPart[2] == "4") {
            textCompornent.color = new Color(0.9372549f, 0.6039216f, 0.6039216f); // #ef9a9a
        } else if(stagingStatusPart[2] == "3") {
            textCompornent.color = new Color(1, 0.9254902f, 0.7019608f); // #ffecb3
        } else if(stagingStatusPart[2] == "2") {
            textCompornent.color = new Color(1, 0.972549f, 0.88235295f); // #fff8e1
        }

        statusTextIns.transform.SetParent(statusTextParent.transform, false);
        textCompornent.text = SentenceManager.ConvertStatusText(stagingStatusPart[0]) + "+" + stagingStatusPart[2];
        // The font size is a tenth of the screen height, for example 108 on a 1080-pixel-high
        // screen.
        textCompornent.fontSize = Mathf.RoundToInt(Screen.height / 10f);

        // The start point is drawn with x between 35% and 90% of Screen.width and y between 25%
        // and 80% of Screen.height. MoveFrom animates from there back to where the label was
        // placed.
        Vector3 fromPositon = new Vector3(Random.Range(Screen.width * 0.35f, Screen.width * 0.9f), Random.Range(Screen.height * 0.25f, Screen.height * 0.8f));
        float   delayTime   = Random.Range(0.25f, 0.45f);
        float   duringTime  = Random.Range(0.5f, 1.5f);

        iTween.MoveFrom(statusTextIns, iTween.Hash("position", fromPositon, "delay", delayTime, "time", duringTime, "easeType", "easeInCirc"));

        // Waits out both the delay and the move before counting the gain.
        yield return new WaitForSeconds(delayTime + duringTime);

        // Parses the amount again, so it has to be an integer string here too.
        currentLv += int.Parse(stagingStatusPart[2]);
        lvText.text = "Lv" + currentLv.ToString();

        Destroy(statusTextIns);
    }

    /// <summary>
    /// Turns text into a vertical column. Only half-width spaces are removed; full-width spaces
    /// stay and get a line of their own. Example: " タロー " becomes "タ", "ロ" and "｜", each followed
    /// by a newline, the last one included.
    /// </summary>
    string ConvertTategaki(string val) {
        val = val.Trim();
        string convertedStr = Regex.Replace(val, " ", string.Empty);
        convertedStr        = Regex.Replace(convertedStr, "([^ ])", "$1" + System.Environment.NewLine);

        // Runs after the line breaks are added, so each "ー" already has one after it.
        convertedStr        = Regex.Replace(convertedStr, "ー", "｜");
        return convertedStr;
    }
}
