/*
 * Runs the end-of-game result screen. StagingCalculateScore resets the panels and starts
 * resultCoroutine, which flies the level, job and life texts across the canvas, counts the total
 * up with an iTween value tween, and then reveals a rank and color chosen from power-of-ten score
 * thresholds. If CurrentState.trophyStock holds entries, ViewTrophyCroutine shows them one at a
 * time; PushCloseButtonOnTrophy advances them through a one-shot callback, and the last trophy
 * hands over to ViewUiButtonCoroutine, which otherwise runs directly. That coroutine shows the
 * share and OK buttons and uses a saved counter cycling over five results to offer a review
 * prompt, a rewarded video or an interstitial. The rewarded video works through three stored
 * callbacks that grant, confirm or take back the reward, and amounts are written in Japanese
 * four-digit units by ConvertPopulationText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Advertisements;
using Soltenix.Utils;

public class ResultManager : MonoBehaviour
{

    /// <summary>
    /// Looked up in Start from the scene object named "AudioSource"; the sound calls in the
    /// coroutines below need Start to have run first.
    /// </summary>
    AudioManager audioManager;

    public Canvas resultCanvas;
    public GameObject movingScore;
    public Text totalScore;
    public Text rankText;
    public GameObject resultTwitterShareButton;
    public GameObject resultOtherShareButton;
    public GameObject resultOkButton;

    /// <summary>
    /// Font size last given to totalScore. OnUpdateTotalScore compares against it, so the font is
    /// only reassigned when the score text crosses a length bracket, not on every tween frame.
    /// </summary>
    private int currentFontSize;

    public GameObject blackBackOnResult;
    public GameObject jobPanel;
    public GameObject jobPanelCircle;

    /// <summary>
    /// Index into CurrentState.trophyStock of the trophy being shown. It advances once per trophy
    /// and goes back to 0 after the last one is closed.
    /// </summary>
    private int trophyStagingCount = 0;

    /// <summary>
    /// One-shot action run by PushCloseButtonOnTrophy. ViewTrophyCroutine sets it to show the next
    /// trophy or to finish the sequence, and it stays null until the current popup is fully built.
    /// </summary>
    private event System.Action PushCloseButtonOnTrophyCallBackMethod;

    public GameObject VerTextOnStrngNewGame;
    public GameObject adMoviePanelWrap;
    public Text adMoviePanelText;
    public Text adMoviePanelOnButtonText;
    public Text adMoviePanelOffButtonText;

    public GameObject preReviewPanel;
    public GameObject reviewPanel;
    public GameObject contactPanel;

    /// <summary>
    /// Set together in ViewUiButtonCoroutine when the video ad offer is shown. The "Before" action
    /// grants the reward up front, the plain one announces it after a finished ad, and the "Cancel"
    /// one undoes the grant.
    /// </summary>
    private event System.Action PushWatchAdMovieCallBackMethod;
    private event System.Action PushWatchAdMovieBeforeCallBackMethod;
    private event System.Action PushWatchAdMovieCancelCallBackMethod;

    public float movingScoreTime = 3f;

    // Use this for initialization
    void Start()
    {
        audioManager = GameObject.Find("AudioSource").GetComponent<AudioManager>();
    }

    /// <summary>
    /// Shows the trophy at trophyStagingCount. After 0.4 s it plays the sound and adds a dark
    /// overlay with a heading and text, and after another 0.7 s it pops up a panel built from the
    /// matching database row. Each trophyStock entry is read as a pair: [0] is the kind ("Job" or
    /// anything else) and [1] the numeric id. It does not advance by itself; it only stores what
    /// the close button should do next.
    /// </summary>
    IEnumerator ViewTrophyCroutine()
    {

        yield return new WaitForSeconds(0.4f);

        audioManager.GetTrophySE();

        GameObject blackBackOnResultIns = Instantiate(blackBackOnResult);
        blackBackOnResultIns.transform.SetParent(resultCanvas.transform, false);
        blackBackOnResultIns.SetActive(true);

        DataTable jobTable;
        int trophyId;
        // If [1] is not a number, TryParse leaves trophyId at 0 and that id is queried. The id is
        // already an int when it is formatted into the SQL, so only digits reach the query.
        int.TryParse(CurrentState.trophyStock[trophyStagingCount][1], out trophyId);
        // "Job" entries read the Job table and show the job name. Every other kind reads
        // SpecialTrophy and shows its description, which is why that query selects one extra
        // column.
        if (CurrentState.trophyStock[trophyStagingCount][0] == "Job")
        {

            SqliteDatabase trophyDataBase = new SqliteDatabase("GameFour2.db");
            string trophyElement = string.Format("SELECT name, iconNo, iconColor, effectNo, effectVal FROM Job WHERE id = {0} LIMIT 1;", trophyId);
            jobTable = trophyDataBase.ExecuteQuery(trophyElement);

            BestFitMethod(blackBackOnResultIns.transform.Find("TrophyText").GetComponent<Text>(),"Trophy GET!!");
            BestFitMethod(blackBackOnResultIns.transform.Find("Text").GetComponent<Text>(), "職業「" + (string)jobTable[0]["name"] + "」を達成");
            // The achievement counters are raised in memory. They are persisted by a later
            // DataManager.SaveCurrentData call, such as the one at the end of
            // ViewUiButtonCoroutine.
            DataManager.LoadData4.AchievementJobCount++;

        }
        else
        {
            SqliteDatabase trophyDataBase = new SqliteDatabase("GameFour2.db");
            string trophyElement = string.Format("SELECT name, description, iconNo, iconColor, effectNo, effectVal FROM SpecialTrophy WHERE id = {0} LIMIT 1;", trophyId);
            jobTable = trophyDataBase.ExecuteQuery(trophyElement);

            BestFitMethod(blackBackOnResultIns.transform.Find("TrophyText").GetComponent<Text>(), "Trophy GET!!");
            BestFitMethod(blackBackOnResultIns.transform.Find("Text").GetComponent<Text>(), (string)jobTable[0]["description"]);
            DataManager.LoadData4.AchievementSpecialCount++;
        }
        yield return new WaitForSeconds(0.7f);

        // The font scales with screen height: on a 1920-pixel-high screen this is round(57.6) =
        // 58.
        int fontSize = Mathf.RoundToInt(Screen.height * 0.03f);

        // CollectionPanelManager must sit on this same GameObject. The panel is anchored to
        // 0.375–0.625 of the canvas width and 0.35–0.55 of its height, and a zero sizeDelta makes
        // it fill exactly those anchors.
        GameObject jobPanelIns = GetComponent<CollectionPanelManager>().CreateTrophyPanel(jobTable, 0, fontSize, true);

        jobPanelIns.GetComponent<RectTransform>().anchorMin = new Vector2(0.375f, 0.35f);
        jobPanelIns.GetComponent<RectTransform>().anchorMax = new Vector2(0.625f, 0.550f);
        jobPanelIns.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);

        // Passing false keeps the anchors just set relative to the result canvas, instead of
        // converting the panel from world space.
        jobPanelIns.transform.SetParent(resultCanvas.transform, false);
        jobPanelIns.GetComponent<Animator>().SetBool("PopUpPanel", true);

        // The count advances before the callback is chosen, so the comparison below asks whether
        // another entry remains. With 2 trophies, after the first the count is 1 < 2 and the next
        // is queued; after the second it is 2 and the sequence ends.
        trophyStagingCount++;

        if (trophyStagingCount < CurrentState.trophyStock.Count)
        {
            PushCloseButtonOnTrophyCallBackMethod = () =>
            {
                Destroy(blackBackOnResultIns);
                Destroy(jobPanelIns);
                StartCoroutine(ViewTrophyCroutine());
            };
        }
        else
        {
            // After the last trophy, the stock is cleared and the counter reset so a later result
            // screen starts fresh; then the normal buttons are shown.
            PushCloseButtonOnTrophyCallBackMethod = () =>
            {
                trophyStagingCount = 0;
                CurrentState.trophyStock = null;
                Destroy(blackBackOnResultIns);
                Destroy(jobPanelIns);
                StartCoroutine(ViewUiButtonCoroutine());
            };
        }
    }

    /// <summary>
    /// Gives the Text a fixed font size that makes textVal fit its current rect. Best fit with a
    /// 1–999 range is turned on only in the settings handed to a throwaway TextGenerator, which
    /// reports the size it would pick; one point less is applied as a small margin. With changeText
    /// false, only the size changes (measured against textVal) and the displayed text stays.
    /// </summary>
    public static void BestFitMethod(Text textCom,string textVal,bool changeText = true)
    {
      
        var settings = textCom.GetGenerationSettings(textCom.rectTransform.rect.size);
        settings.resizeTextForBestFit = true;
        settings.resizeTextMinSize = 1;
        settings.resizeTextMaxSize = 999;
        var generator = new TextGenerator();
        generator.Populate(textVal, settings);
        textCom.fontSize = generator.fontSizeUsedForBestFit - 1;
        if (changeText) textCom.text = textVal;
    }



    /// <summary>
    /// Bound to the trophy popup's close button. The stored action runs once and is then cleared,
    /// so a second press, or a press before ViewTrophyCroutine has set the action, does nothing.
    /// </summary>
    public void PushCloseButtonOnTrophy()
    {
        if (PushCloseButtonOnTrophyCallBackMethod != null)
        {
            PushCloseButtonOnTrophyCallBackMethod();
            PushCloseButtonOnTrophyCallBackMethod = null;
        }
    }

    /// <summary>
    /// Entry point for the result screen. It hides review, contact and ad panels left from an
    /// earlier result, shows the return-count badge only when strongNewGameCount is above zero,
    /// clears the score and rank labels, and starts resultCoroutine. lv, job and life become flying
    /// texts, while score drives the total, the rank and the rank color.
    /// </summary>
    public void StagingCalculateScore(int lv, long score, string job, string life)
    {
        preReviewPanel.SetActive(false);
        reviewPanel.SetActive(false);
        contactPanel.SetActive(false);
        adMoviePanelWrap.SetActive(false);

        if (CurrentState.strongNewGameCount <= 0)
        {
            VerTextOnStrngNewGame.SetActive(false);
        }
        else
        {
            VerTextOnStrngNewGame.SetActive(true);
            BestFitMethod(VerTextOnStrngNewGame.GetComponentInChildren<UnityEngine.UI.Text>(),
                CurrentState.strongNewGameCount.ToString() + "ﾘﾀｰﾝ");
        }

        totalScore.text = string.Empty;

        // The starting size is a tenth of the screen height (192 on a 1920-pixel screen). It is
        // cached so OnUpdateTotalScore can tell when the size must change.
        totalScore.fontSize = currentFontSize = Screen.height / 10;

        rankText.text = string.Empty;
        StartCoroutine(resultCoroutine(lv, score, job, life));

    }

    /// <summary>
    /// Timed reveal. Each CreateIns runs as its own coroutine, so these waits keep running while
    /// the texts fly. Counted from the tween start, the life text appears at 0.6 s, the bonus text
    /// at 1.35 s and the final total at 2.9 s, just before the 3 s tween ends.
    /// </summary>
    private IEnumerator resultCoroutine(int lv,long score, string job, string life)
    {
        // The tween runs over the square root of the score and OnUpdateTotalScore squares it back,
        // so the shown value grows slowly at first and very fast near the end. For example, score
        // 1,000,000 gives 1000, and at tween value 500 the label shows 250,000.
        var FinalScore = Mathf.RoundToInt(Mathf.Sqrt(score));

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(CreateIns("総合Lv" + lv.ToString()));

        yield return new WaitForSeconds(0.75f);



        StartCoroutine(CreateIns(job));

        yield return new WaitForSeconds(0.15f);

        // The root is rounded and passes through floats, so squaring it need not give back the
        // score: 1,000,001 rounds to 1000 and squares to 1,000,000. The exact formatted score is
        // therefore passed as oncompleteparams and written by OnCompleteTotalScore.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", FinalScore, "time", 3f,
            "easeType", "easeInCubic", "onupdate", "OnUpdateTotalScore", "oncomplete",
            "OnCompleteTotalScore", "oncompletetarget", gameObject, "oncompleteparams",
            ConvertPopulationText(score)));

        yield return new WaitForSeconds(0.6f);

        StartCoroutine(CreateIns(life));

        yield return new WaitForSeconds(0.75f);

        StartCoroutine(CreateIns("ボーナス"));

        yield return new WaitForSeconds(1.55f);

        // The exact total is written here, together with the ScaleUp trigger and the start of the
        // rank reveal.
        totalScore.text = ConvertPopulationText(score);
        totalScore.GetComponent<Animator>().SetTrigger("ScaleUp");

        // DesideRankColor returns an opaque color. The value tween below then drives its alpha
        // from 0 to 1 over 1.3 s while the rank scales down from 5x.
        rankText.color = DesideRankColor(score);

        audioManager.Result(2);

        iTween.ScaleFrom(rankText.gameObject, iTween.Hash("scale", new Vector3(5, 5, 1), "time", 1.05f,
            "easeType", "easeInOutBack"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1.3f,
            "easeType", "linear", "onupdate", "OnUpdateRankTextAlpha"));

        yield return null;

        rankText.text = DesideRank(score);


        // When trophies are waiting, the first popup comes one second after the rank; without any,
        // the buttons follow at once.
        if (CurrentState.trophyStock != null)
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(ViewTrophyCroutine());
        }
        else
        {
            StartCoroutine(ViewUiButtonCoroutine());
        }
    }

    /// <summary>
    /// Spawns one flying label from the movingScore prefab, sizes it by text length and destroys it
    /// 1.6 s later, whatever state its "MovingScore" animation is in.
    /// </summary>
    private IEnumerator CreateIns(string str)
    {

        audioManager.Result(1);
        GameObject lvIns = Instantiate(movingScore);
        lvIns.GetComponent<Text>().text = str;
        lvIns.transform.SetParent(resultCanvas.transform, false);

        lvIns.GetComponent<Animator>().SetBool("MovingScore", true);

        // Longer texts get smaller fonts, and the brackets are checked from longest down, so the
        // first match wins. A 12-character string passes only the "> 10" test and gets height / 6
        // (320 on a 1920-pixel screen); 10 characters or fewer get height / 4.8 (400).
        if (str.Length > 60)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 30f);
        }
        else if (str.Length > 55)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 24f);
        }
        else if (str.Length > 50)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 21.81f);
        }
        else if (str.Length > 45)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 20f);
        }
        else if (str.Length > 40)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 18.46f);
        }
        else if (str.Length > 35)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 16f);
        }
        else if (str.Length > 30)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 13.33f);
        }
        else if (str.Length > 25)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 12f);
        }
        else if (str.Length > 20)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 9.6f);
        }
        else if (str.Length > 15)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 7.5f);
        }
        else if (str.Length > 10)
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 6f);
        }
        else
        {
            lvIns.GetComponent<Text>().fontSize = Mathf.RoundToInt(Screen.height / 4.8f);
        }

        yield return new WaitForSeconds(1.6f);

        Destroy(lvIns);
    }

    /// <summary>
    /// Ranks by powers of ten with strict comparisons, so a score exactly on a threshold falls to
    /// the lower rank: 1,000,000 gives "B" while 1,000,001 gives "A". Below 100 the steps narrow to
    /// 50, 30, 20 and 10, and anything 10 or less, including zero and negatives, is "J".
    /// DesideRankColor uses the same thresholds, so changing one means changing the other to keep
    /// rank and color aligned.
    /// </summary>
    private string DesideRank(long score)
    {
        if (score > 10000000000000000)
        {
            return "神神\n神神";
        }
        else if (score > 1000000000000000)
        {
            return "神神\n神";
        }
        else if (score > 100000000000000)
        {
            return "神神";
        }
        else if (score > 10000000000000)
        {
            return "神";
        }

        else if (score > 1000000000000)
        {
            return "SSS\nSSS";
        }
        else if (score > 100000000000)
        {
            return "SSS\nSS";
        }
        else if (score > 10000000000)
        {
            return "SS\nSS";
        }
        else if (score > 1000000000)
        {
            return "SSS";
        }
        else if (score > 100000000)
        {
            return "SS";
        }
        else if (score > 10000000)
        {
            return "S";
        }
        else if (score > 1000000)
        {
            return "A";
        }
        else if (score > 100000)
        {
            return "B";
        }
        else if (score > 10000)
        {
            return "C";
        }
        else if (score > 1000)
        {
            return "D";
        }
        else if (score > 100)
        {
            return "E";
        }
        else if (score > 50)
        {
            return "F";
        }
        else if (score > 30)
        {
            return "G";
        }
        else if (score > 20)
        {
            return "H";
        }
        else if (score > 10)
        {
            return "I";
        }
        return "J";
    }

    /// <summary>
    /// The top ranks run from cyan to green as blue drops from 255 to 90. From 10,000,000 up to
    /// 100,000,000,000 the color moves from red toward green, and the ranks from 100 to 1,000,000
    /// fade from red to pale pink. 51–100 is white, the next steps down are greys, and 10 or less
    /// is white again. The three-argument Color constructor gives alpha 1.
    /// </summary>
    private Color DesideRankColor(long score)
    {
        if (score > 10000000000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 255f / 255f);
        }
        else if (score > 1000000000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 210f / 255f);
        }
        else if (score > 100000000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 180f / 255f);
        }
        else if (score > 10000000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 150f / 255f);
        }

        else if (score > 1000000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 120f / 255f);
        }
        else if (score > 100000000000)
        {
            return new Color(100f / 255f, 255f / 255f, 90f / 255f);
        }
        else if (score > 10000000000)
        {
            return new Color(130f / 255f, 210f / 255f, 90f / 255f);
        }
        else if (score > 1000000000)
        {
            return new Color(160f / 255f, 180f / 255f, 90f / 255f);
        }
        else if (score > 100000000)
        {
            return new Color(190f / 255f, 150f / 255f, 90f / 255f);
        }
        else if (score > 10000000)
        {
            return new Color(220f / 255f, 120f / 255f, 90f / 255f);
        }
        else if (score > 1000000)
        {
            return new Color(255f / 255f, 90f / 255f, 90f / 255f);
        }
        else if (score > 100000)
        {
            return new Color(255f / 255f, 120f / 255f, 120f / 255f);
        }
        else if (score > 10000)
        {
            return new Color(255f / 255f, 150f / 255f, 150f / 255f);
        }
        else if (score > 1000)
        {
            return new Color(255f / 255f, 180f / 255f, 180f / 255f);
        }
        else if (score > 100)
        {
            return new Color(255f / 255f, 210f / 255f, 210f / 255f);
        }
        else if (score > 50)
        {
            return new Color(255f / 255f, 255f / 255f, 255f / 255f);
        }
        else if (score > 30)
        {
            return new Color(210f / 255f, 210f / 255f, 210f / 255f);
        }
        else if (score > 20)
        {
            return new Color(180f / 255f, 180f / 255f, 180f / 255f);
        }
        else if (score > 10)
        {
            return new Color(150f / 255f, 150f / 255f, 150f / 255f);
        }
        return new Color(255f / 255f, 255f / 255f, 255f / 255f);
    }

    /// <summary>
    /// Called by iTween each frame with the tween value. It squares the value back into a score,
    /// formats it and shrinks the font in steps as the text gets longer, touching the font only
    /// when the bracket's size differs from currentFontSize. Texts of 11 characters or fewer keep
    /// the earlier size. For example, "1億2345万6789円" has 12 characters, so on a 1920-pixel screen
    /// the font becomes round(1920 / 13.333) = 144.
    /// </summary>
    private void OnUpdateTotalScore(float val)
    {
        var str = ConvertPopulationText((long)Mathf.Pow(val, 2));

        if (str.Length > 27)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 30f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 30f);
            }
        }
        else if (str.Length > 24)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 26.666f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 26.666f);
            }
        }
        else if (str.Length > 21)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 22.857f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 22.857f);
            }
        }
        else if (str.Length > 19)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 20f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 20f);
            }
        }
        else if (str.Length > 16)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 17.142f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 17.142f);
            }
        }
        else if (str.Length > 14)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 15f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 15f);
            }
        }
        else if (str.Length > 11)
        {
            if (currentFontSize != Mathf.RoundToInt(Screen.height / 13.333f))
            {
                totalScore.fontSize = currentFontSize = Mathf.RoundToInt(Screen.height / 13.333f);
            }
        }
        totalScore.text = str;
    }
    /// <summary>
    /// Receives the exact formatted score that resultCoroutine passes as oncompleteparams.
    /// </summary>
    private void OnCompleteTotalScore(string score)
    {
        totalScore.text = score;
    }

    /// <summary>
    /// Only the alpha changes, so the color from DesideRankColor is kept while the rank fades in.
    /// </summary>
    private void OnUpdateRankTextAlpha(float val)
    {
        var alphaColor = rankText.color;
        alphaColor.a = val;
        rankText.color = alphaColor;
    }

    /// <summary>
    /// Formats an amount in Japanese four-digit groups. The decimal string is cut into 4-digit
    /// chunks from the right; each full chunk is parsed to drop leading zeros and given its unit,
    /// and a zero chunk is dropped. The leftover leading digits get the highest unit reached. For
    /// example, 123450000 gives "円", "2345万" and "1億", so "1億2345万円"; 12345 gives "1万2345円"; 5000
    /// gives "5000円".
    /// </summary>
    public static string ConvertPopulationText(long population)
    {
        string[] _cText = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        string _strPop = population.ToString();

        if (_strPop.Length > 4)
        {
            // The lowest chunk keeps its unit even when it is zero, so every result ends in "円".
            _cText[0] = int.Parse(_strPop.Substring(_strPop.Length - 4, 4)).ToString() + "円";
            if (_cText[0] == "0円")
                _cText[0] = "円";

            if (_strPop.Length > 8)
            {
                _cText[1] = int.Parse(_strPop.Substring(_strPop.Length - 8, 4)).ToString() + "万";
                if (_cText[1] == "0万")
                    _cText[1] = string.Empty;

                if (_strPop.Length > 12)
                {
                    _cText[2] = int.Parse(_strPop.Substring(_strPop.Length - 12, 4)).ToString() + "億";
                    if (_cText[2] == "0億")
                        _cText[2] = string.Empty;

                    if (_strPop.Length > 16)
                    {
                        _cText[3] = int.Parse(_strPop.Substring(_strPop.Length - 16, 4)).ToString() + "兆";
                        if (_cText[3] == "0兆")
                            _cText[3] = string.Empty;

                        if (_strPop.Length > 20)
                        {
                            _cText[4] = int.Parse(_strPop.Substring(_strPop.Length - 20, 4)).ToString() + "京";
                            if (_cText[4] == "0京")
                                _cText[4] = string.Empty;
                            if (_strPop.Length > 24)
                            {
                                _cText[5] = int.Parse(_strPop.Substring(_strPop.Length - 24, 4)).ToString() + "垓";
                            }
                            else
                            {
                                _cText[5] = _strPop.Substring(0, _strPop.Length - 20) + "垓";
                            }
                        }
                        else
                        {
                            _cText[4] = _strPop.Substring(0, _strPop.Length - 16) + "京";
                        }
                    }
                    else
                    {
                        _cText[3] = _strPop.Substring(0, _strPop.Length - 12) + "兆";
                    }
                }
                else
                {
                    _cText[2] = _strPop.Substring(0, _strPop.Length - 8) + "億";
                }
            }
            else
            {
                _cText[1] = _strPop.Substring(0, _strPop.Length - 4) + "万";
            }
        }
        else
        {
            _cText[0] = _strPop + "円";
        }

        // Unset slots are empty strings, so joining all six from highest to lowest unit leaves no
        // gaps.
        return _cText[5] + _cText[4] + _cText[3] + _cText[2] + _cText[1] + _cText[0];

    }


    /// <summary>
    /// Short form that keeps only the highest unit and truncates the lower digits rather than
    /// rounding: 123450000 gives "1億円", 98765 gives "9万円", and 999 gives "999円".
    /// </summary>
    public static string ConvertPopulationText2(long population)
    {
        string _strPop = population.ToString();

        if (_strPop.Length > 20)
        {
            return int.Parse(_strPop.Substring(0, _strPop.Length - 20)).ToString() + "垓円";
        }
        else if (_strPop.Length > 16)
        {
            return int.Parse(_strPop.Substring(0, _strPop.Length - 16)).ToString() + "京円";
        }
        else if (_strPop.Length > 12)
        {
            return int.Parse(_strPop.Substring(0, _strPop.Length - 12)).ToString() + "兆円";
        }
        else if (_strPop.Length > 8)
        {
            return int.Parse(_strPop.Substring(0, _strPop.Length - 8)).ToString() + "億円";
        }
        else if (_strPop.Length > 4)
        {
            return int.Parse(_strPop.Substring(0, _strPop.Length - 4)).ToString() + "万円";
        }
        else
        {
            return int.Parse(_strPop).ToString() + "円";
        }
    }


    /// <summary>
    /// Bound to the watch button of the ad offer. It acts only while the before-callback is set, so
    /// it runs at most once per offer. The reward is granted and saved before the ad starts;
    /// ShowRewardedAd or UnityAdsCallBack then confirms it or runs the cancel callback to subtract
    /// it.
    /// </summary>
    public void PushWatchAdMovie()
    {

        adMoviePanelWrap.SetActive(false);

        if (PushWatchAdMovieBeforeCallBackMethod != null)
        {
            PushWatchAdMovieBeforeCallBackMethod();

            DataManager.SaveCurrentData();

            PushWatchAdMovieBeforeCallBackMethod = null;

            ShowRewardedAd();
        }
    }
    /// <summary>
    /// Uses the "rewardedVideo" placement. If that is not ready, the grant made in PushWatchAdMovie
    /// is undone at once, the remaining callbacks are cleared and a failure toast is shown.
    /// </summary>
    void ShowRewardedAd()
    {

        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = UnityAdsCallBack };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            PushWatchAdMovieCancelCallBackMethod();

            PushWatchAdMovieCallBackMethod = null;
            PushWatchAdMovieCancelCallBackMethod = null;

            NativeMessenger.ShowToast("失敗しました");

        }
    }


    /// <summary>
    /// Result handler for the rewarded ad. Only a finished view keeps the reward and shows the
    /// alert; a skipped or failed view runs the cancel callback and shows a toast. In every case
    /// both callbacks are then cleared, so none carries over to a later offer.
    /// </summary>
    void UnityAdsCallBack(ShowResult result)
    {
        Debug.Log("finish");
        switch (result)
        {
            case ShowResult.Finished:
                PushWatchAdMovieCallBackMethod();

                PushWatchAdMovieCallBackMethod = null;
                PushWatchAdMovieCancelCallBackMethod = null;

                break;
            case ShowResult.Skipped:
                PushWatchAdMovieCancelCallBackMethod();

                PushWatchAdMovieCallBackMethod = null;
                PushWatchAdMovieCancelCallBackMethod = null;

                NativeMessenger.ShowToast("失敗（スキップ）しました。");

                break;
            case ShowResult.Failed:
                PushWatchAdMovieCancelCallBackMethod();

                PushWatchAdMovieCallBackMethod = null;
                PushWatchAdMovieCancelCallBackMethod = null;

                NativeMessenger.ShowToast("失敗しました");
                break;
        }
    }

    /// <summary>
    /// Hides every review and ad panel. The three review-flow buttons below call it first.
    /// </summary>
    public void PushCloseReviewPanel()
    {
        preReviewPanel.SetActive(false);
        reviewPanel.SetActive(false);
        contactPanel.SetActive(false);
        adMoviePanelWrap.SetActive(false);
    }

    /// <summary>
    /// The preReviewPanel leads to the contact panel from here, or to the store review panel from
    /// PushEnjoy.
    /// </summary>
    public void PushBoring()
    {
        preReviewPanel.SetActive(false);
        contactPanel.SetActive(true);
    }
    public void PushEnjoy()
    {
        preReviewPanel.SetActive(false);
        reviewPanel.SetActive(true);
    }

    /// <summary>
    /// Declining sets OnReview to 1. That stops the review prompt in ViewUiButtonCoroutine and lets
    /// the video ad offer appear at count 3.
    /// </summary>
    public void PushNoReviewAndContact()
    {
        PushCloseReviewPanel();
        DataManager.LoadData4.OnReview = 1;    // ここは保存するな
    }
    /// <summary>
    /// Opens the store page for the current platform; other platforms open nothing. As a reward,
    /// babyRankSp is set to 1 in both CurrentState and the save data, and the save is written
    /// before the URL opens.
    /// </summary>
    public void PushMoveReview()
    {
        PushCloseReviewPanel();
        DataManager.LoadData4.OnReview = 1;
        CurrentState.babyRankSp = 1;
        DataManager.LoadData4.babyRankSp = 1;
        DataManager.SaveCurrentData();
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL(ConstBalloon.Game.APP_IOS_MARKET_URL);
                break;
            case RuntimePlatform.Android:
                Application.OpenURL(ConstBalloon.Game.APP_ARD_MARKET_URL);
                break;
            default:
                break;
        }
        GetComponent<MainManager>().CreateAlertPanel(1, "つぎの赤ちゃんが特別なタイプに変化!");
    }

    /// <summary>
    /// Marks the review prompt as handled and opens a prefilled feedback mail.
    /// </summary>
    public void PushMoveContact()
    {
        PushCloseReviewPanel();
        DataManager.LoadData4.OnReview = 1;
        OpenMailer();
    }

    /// <summary>
    /// Runs after the result and any trophies. It turns off the camera tagged "SubCamera" along
    /// with its FlareLayer and GUILayer, shows the buttons after 0.5 s, and then uses
    /// AdsInterstitialCount to pick at most one extra per result screen.
    /// </summary>
    public IEnumerator ViewUiButtonCoroutine()
    {
        var subCamera = GameObject.FindGameObjectWithTag("SubCamera");
        subCamera.GetComponent<Camera>().enabled = false;
        subCamera.GetComponent<FlareLayer>().enabled = false;
        subCamera.GetComponent<GUILayer>().enabled = false;

        yield return new WaitForSeconds(0.5f);
        resultTwitterShareButton.SetActive(true);
        ChangeShareTwitterText();
        resultOtherShareButton.SetActive(true);
        resultOkButton.SetActive(true);

        // Over a cycle of five results: at 2 and 4 an interstitial is shown, at 3 the video offer
        // appears (only once OnReview is 1), and at 5 the review prompt appears (only while
        // OnReview is 0) before the counter returns to 0.
        DataManager.LoadData.AdsInterstitialCount += 1;
        if (DataManager.LoadData.AdsInterstitialCount == 5
            && DataManager.LoadData4.OnReview == 0)
        {
            preReviewPanel.SetActive(true);
        }
        // The reset must come after the review check above; if the two were reversed, that check
        // would never see 5.
        if (DataManager.LoadData.AdsInterstitialCount == 5)
        {
            DataManager.LoadData.AdsInterstitialCount = 0;
        }

        if (DataManager.LoadData.AdsInterstitialCount == 3
            && DataManager.LoadData4.OnReview == 1
            )
        {
            BestFitMethod(adMoviePanelOnButtonText, "動画広告を見る!");
            BestFitMethod(adMoviePanelOffButtonText, "動画広告を見ない");
            // A player who already has a special or fixed-rare baby pending is only offered +1
            // rarity. Otherwise the special-baby offer appears when Random.value exceeds 0.7,
            // about 30% of the time.
            if (CurrentState.babyRankSp > 0
                || CurrentState.babyFixRare > 0
                )
            {
                BestFitMethod(adMoviePanelText, "動画広告を視聴すると\n次のゲームで赤ちゃんのレア度が1上昇します");
                // The before and cancel actions change CurrentState and the save data by the same
                // amount, so a cancel exactly reverses the grant in both places.
                PushWatchAdMovieBeforeCallBackMethod = () =>
                {
                    CurrentState.babyRankUp += 1;
                    DataManager.LoadData4.babyRankUp += 1;
                };
                PushWatchAdMovieCallBackMethod = () =>
                {
                    GetComponent<MainManager>().CreateAlertPanel(1, "つぎの赤ちゃんのRealityが1up!");
                };
                PushWatchAdMovieCancelCallBackMethod = () =>
                {
                    CurrentState.babyRankUp -= 1;
                    DataManager.LoadData4.babyRankUp -= 1;
                };

            }
            else if (Random.value > 0.7f
                )
            {
                BestFitMethod(adMoviePanelText, "動画広告を視聴すると\n次のゲームで特別な赤ちゃんが出現します");
                PushWatchAdMovieBeforeCallBackMethod = () =>
                {
                    CurrentState.babyRankSp += 1;
                    DataManager.LoadData4.babyRankSp += 1;
                };
                PushWatchAdMovieCallBackMethod = () =>
                {
                    GetComponent<MainManager>().CreateAlertPanel(1, "つぎの赤ちゃんが特別なタイプに変化!");
                };
                PushWatchAdMovieCancelCallBackMethod = () =>
                {
                    CurrentState.babyRankSp -= 1;
                    DataManager.LoadData4.babyRankSp -= 1;
                };
            }
            else
            {
                BestFitMethod(adMoviePanelText, "動画広告を視聴すると\n次のゲームで赤ちゃんのレア度が1上昇します");
                PushWatchAdMovieBeforeCallBackMethod = () =>
                {
                    CurrentState.babyRankUp += 1;
                    DataManager.LoadData4.babyRankUp += 1;
                };
                PushWatchAdMovieCallBackMethod = () =>
                {
                    GetComponent<MainManager>().CreateAlertPanel(1, "つぎの赤ちゃんのRealityが1up!");
                };
                PushWatchAdMovieCancelCallBackMethod = () =>
                {
                    CurrentState.babyRankUp -= 1;
                    DataManager.LoadData4.babyRankUp -= 1;
                };

            }

            adMoviePanelWrap.SetActive(true);
        }


        // The interstitial comes one second after the buttons. The final save keeps the updated
        // counter and any review flag for the next result.
        yield return new WaitForSeconds(1);
        if (DataManager.LoadData.AdsInterstitialCount == 2
            || DataManager.LoadData.AdsInterstitialCount == 4
            )
        {
            GoogleAdsScript.Instance.displayInterstitial();
        }

        DataManager.SaveCurrentData();


    }

    /// <summary>
    /// Same button reveal as ViewUiButtonCoroutine, without the camera, counter or ad steps.
    /// </summary>
    public void ViewUiButton()
    {
        resultTwitterShareButton.SetActive(true);
        ChangeShareTwitterText();
        resultOtherShareButton.SetActive(true);
        resultOkButton.SetActive(true);
    }

    public void hideUibutton()
    {
        resultTwitterShareButton.SetActive(false);
        resultOtherShareButton.SetActive(false);
        resultOkButton.SetActive(false);
    }

    /// <summary>
    /// With mustMinus set, one share bonus is used up, but only while the bonus is still on.
    /// Otherwise the label shows how many bonuses are left while this life's bonus is still on, or
    /// hides the badge when none are left.
    /// </summary>
    public void ChangeShareTwitterText(bool mustMinus = false)
    {
        if (mustMinus && CurrentState.enableTwitterBonus)
        {
            DataManager.LoadData4.twitterShareBonusCount -= 1;
            DataManager.SaveCurrentData();
            // Clearing enableTwitterBonus means a second call with mustMinus true only refreshes
            // the label and does not subtract again, so one share uses up one bonus.
            resultTwitterShareButton.transform.Find("rareUp").gameObject.SetActive(false);
            CurrentState.enableTwitterBonus = false;
        }
        else
        {
            if (DataManager.LoadData4.twitterShareBonusCount > 0)
            {
                // The remaining count is written into the badge text even when the badge is hidden
                // because this life's bonus is off.
                resultTwitterShareButton.transform.Find("rareUp").gameObject.SetActive(CurrentState.enableTwitterBonus);
                resultTwitterShareButton.transform.Find("rareUp/Text").GetComponent<UnityEngine.UI.Text>().text =
                "twitterシェアで\n次の赤ちゃんの\nレア度1UP!(" + "残" + DataManager.LoadData4.twitterShareBonusCount.ToString() + "回 / 日)";
            }
            else
            {
                resultTwitterShareButton.transform.Find("rareUp").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the mail client through a URL made of ConstBalloon.Game.PRODUCT_MAIL plus subject and
    /// body query parameters.
    /// </summary>
    private void OpenMailer()
    {
        // 件名はアプリ名+feetback
        var Title = ConstBalloon.Game.APP_TITLE + "のフィードバック";
        // 本文は端末の型番
        var header = "不満点・改善点など\n";
        var chapter = "---------以下にOSのVerなどを表示しています---------\n" +
            "---------必要のない場合削除して下さい---------\n";
        var bodyText = header + "\n\n" + chapter + "\n";
        bodyText += "Device   : " + SystemInfo.deviceModel + "\n";
        bodyText += "OS       : " + SystemInfo.operatingSystem + "\n";
        bodyText += "Ver      : " + ConstBalloon.Game.APP_VER + "\n";
        bodyText += "Language : " + Application.systemLanguage.ToString() + "\n";
        // Subject and body are escaped with Uri.EscapeDataString so spaces, newlines, "&" and
        // Japanese text can sit inside the query string. PRODUCT_MAIL is used as it is.
        bodyText = System.Uri.EscapeDataString(bodyText);
        Title = System.Uri.EscapeDataString(Title);
        Application.OpenURL(ConstBalloon.Game.PRODUCT_MAIL + "?subject=" + Title + "&body=" + bodyText);
    }

}
