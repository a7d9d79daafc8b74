/*
 * Static fields for the life now being played, which SelectCanvasManager and SentenceManager read
 * and write. SentenceManager.HashNumber seeds every draw from statusHash, so statusHash must be
 * set before the status screen or the story is built.
 */
using System.Collections.Generic;

/// <summary>
/// The life being played. Static, so it is kept across the "Main" and "Road" scenes. Job ids use
/// -1 as "none", as MainManager.ResetCurrentState sets them.
/// </summary>
public static class CurrentState
{
	public static string name = string.Empty;
	public static string spirit = string.Empty;
	public static string spiritNo = string.Empty;
	public static string[][] startBabyText;
	public static float babyLight;
	public static int babyRankSp;
	public static int babyRankUp;
	public static int babyFixRare;

	/// <summary>
	/// Every HashNumber draw hashes this string, so the same string gives the same slots, job,
	/// pattern and gains.
	/// </summary>
	public static string statusHash = string.Empty;
	public static bool specialName;
	public static int specialJobId;
	public static int specialSentencePattern;
	public static string[] specialNameStatus = new string[]{ string.Empty, string.Empty, string.Empty };
	public static string specialNameTalk = string.Empty;
	public static string smallCommentOnStaging = string.Empty;
	/// <summary>
	/// One display name per status slot, indices 0 to 4, written by PushAddStatusButton.
	/// </summary>
	public static string[] addStatus = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

	public static int currentLv;
	public static int currentJobID = -1;
	public static int currentPreJob = -1;
	public static string currentJob = string.Empty;
	public static string currentPreJobGood = string.Empty;
	public static string currentPreJobBad = string.Empty;
	public static string currentLife = string.Empty;
	public static string currentSatori = string.Empty;
	public static string resultText = string.Empty;
	/// <summary>
	/// Set only when a new life is built: hash draws 0 to 79 give 190 to 348, draws 80 to 99 give
	/// 350 to 502 (draw 85 gives 390).
	/// </summary>
	public static int strongNewGameProbability;
	public static int strongNewGameCount;
	public static bool enableTwitterBonus;
	/// <summary>
	/// Trophies waiting to be shown on the result, each {"Job" or "Special", id}. Null when none.
	/// </summary>
	public static List<string[]> trophyStock;

	/// <summary>
	/// Read and written by name through reflection and cast to int, so each name must stay equal to
	/// its key in SentenceManager.StatusKeys; above 0 means the baby has that status.
	/// </summary>
	public static int Pedigree;
	public static int Sports;
	public static int Music;
	public static int Illust;
	public static int Literature;
	public static int Machine;
	public static int Communication;
	public static int Education;
	public static int Medicine;
	public static int Entertainment;
	public static int Nature;
	public static int Craftsman;
	public static int Physical;
	public static int Servant;
	public static int Brain;
	public static int Food;
	public static int Creator;
	public static int ForeignCo;
	public static int Aesthetics;
	public static int Business;
	public static int Mathematics;
	public static int Law;
	public static int Individual;
	public static int Curiosity;
	public static int Fantasy;
}
