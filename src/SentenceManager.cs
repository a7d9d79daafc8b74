using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Builds the life story on the "Road" object and hands it to StagingManager. The story comes from
/// the Sentence table (the marker form is documented at the top of GameFour2.sql). Everything that
/// varies is drawn from CurrentState.statusHash, so the same name gives the same life.
/// </summary>
public class SentenceManager : MonoBehaviour
{
	/// <summary>
	/// The 25 status keys (CurrentState field names), in AddRecordValue's order.
	/// </summary>
	public static readonly string[] StatusKeys = {
		"Pedigree", "Sports", "Music", "Illust", "Literature", "Machine", "Communication",
		"Education", "Medicine", "Entertainment", "Nature", "Craftsman", "Physical", "Servant",
		"Brain", "Food", "Creator", "ForeignCo", "Aesthetics", "Business", "Mathematics", "Law",
		"Individual", "Curiosity", "Fantasy"
	};
	private static readonly string[] StatusNames = {
		"家柄", "スポーツ", "音楽", "イラスト", "文学", "機械", "コミュ力",
		"教育", "医療", "芸能", "自然", "職人", "体力", "奉仕",
		"頭脳", "料理", "創作", "外国", "美意識", "ビジネス", "数学", "法律",
		"個性", "好奇心", "ファンタジー"
	};

	/// <summary>
	/// The gains that PlusStatusCoroutine colours, from the smallest.
	/// </summary>
	private static readonly int[] GainValues = { 2, 3, 4, 5, 7, 10, 20, 40, 80, 200, 1000, 5000 };

	private static readonly Regex MarkerRegex = new Regex (@"\{([^{}]*)\}");
	private static readonly Regex PlaceholderRegex = new Regex (@"\$(name|job)");

	// StagingManager keeps these arrays by reference, so a repeat writes into the same ones.
	private string[] lines = new string[7];
	private string[][][] stagingInfoBox = new string[7][][];
	private string[][][] stagingStatusBox = new string[7][][];

	/// <summary>
	/// The job name without the challenge prefix.
	/// </summary>
	private string jobName = string.Empty;
	/// <summary>
	/// The end-Life words of line 4 (success) and line 6 (failure).
	/// </summary>
	private string successLife = string.Empty;
	private string failureLife = string.Empty;

	/// <summary>
	/// Runs after StagingManager's Start, which sits first on the object.
	/// </summary>
	void Start ()
	{
		StartMethod (0);
	}

	/// <summary>
	/// 0 builds a new life. 1 to 5 (a refused life) build again the lines from returnPosition - 1
	/// with the hash that StagingManager has just made; the earlier lines stay.
	/// </summary>
	public void StartMethod (int returnPosition)
	{
		var database = new SqliteDatabase ("GameFour2.db");
		int firstLine = 0;
		if (returnPosition > 0) {
			firstLine = returnPosition - 1;
		}
		// StagingManager puts line 5's boxes in place of line 2's when the challenge fails.
		bool failed = returnPosition > 0 && stagingInfoBox [2] != null && stagingInfoBox [2] == stagingInfoBox [5];

		// The job is chosen again only when the challenge (line 2) is played again, because its
		// prefix is added there.
		if (firstLine <= 2) {
			DecideJob (database);
		}

		int pattern = DecidePattern (database);
		string[] texts = new string[7];
		DataTable table = database.ExecuteQuery ("SELECT line, text FROM Sentence WHERE pattern = @p0 ORDER BY line;", pattern);
		foreach (DataRow row in table.Rows) {
			texts [(int)row ["line"]] = (string)row ["text"];
		}

		string[] keys = BabyStatusKeys ();
		for (int line = firstLine; line < 7; line++) {
			// Line 5 belongs to line 2 and must start with the same text.
			if (line == 5 && firstLine > 2) {
				continue;
			}
			BuildLine (line, texts [line], keys);
		}

		if (failed && firstLine > 2) {
			// The challenge already failed: the new last line is its failure version.
			lines [4] = lines [6];
			stagingInfoBox [4] = stagingInfoBox [6];
			stagingStatusBox [4] = stagingStatusBox [6];
			CurrentState.resultText = lines [0] + lines [1] + lines [5] + lines [3] + lines [6];
			CurrentState.currentLife = failureLife;
		} else {
			CurrentState.resultText = lines [0] + lines [1] + lines [2] + lines [3] + lines [4];
			CurrentState.currentLife = successLife;
		}
		CurrentState.enableTwitterBonus = true;

		if (returnPosition == 0) {
			// About one life in five starts at 350 or more and is refused after line 4
			// (StagingManager takes 50 a line and refuses at 100).
			int draw = HashNumber (6, 100);
			if (draw < 80) {
				CurrentState.strongNewGameProbability = 190 + draw * 2;
			} else {
				CurrentState.strongNewGameProbability = 350 + (draw - 80) * 8;
			}
		}

		bool buttonHash = HashNumber (8, 2) == 0;
		GetComponent<StagingManager> ().InitializeScenarios (lines, stagingInfoBox, stagingStatusBox, CurrentState.name, buttonHash);
	}

	/// <summary>
	/// The special name's job, else a job of the baby's highest status picked by the hash. The
	/// prefixes for success and failure come with it.
	/// </summary>
	void DecideJob (SqliteDatabase database)
	{
		DataTable table;
		if (CurrentState.specialName) {
			table = database.ExecuteQuery ("SELECT id, name FROM Job WHERE id = @p0;", CurrentState.specialJobId);
		} else {
			// Jobs of special names are kept for those names.
			table = database.ExecuteQuery ("SELECT id, name FROM Job WHERE status = @p0 AND id NOT IN (SELECT jobId FROM SpecialName) ORDER BY id;", HighestStatusKey ());
		}
		DataRow job = table [HashNumber (0, table.Rows.Count)];
		CurrentState.currentJobID = (int)job ["id"];
		jobName = (string)job ["name"];
		CurrentState.currentJob = jobName;

		table = database.ExecuteQuery ("SELECT id, good, bad FROM PreJob ORDER BY id;");
		DataRow preJob = table [HashNumber (2, table.Rows.Count)];
		CurrentState.currentPreJob = (int)preJob ["id"];
		CurrentState.currentPreJobGood = (string)preJob ["good"];
		CurrentState.currentPreJobBad = (string)preJob ["bad"];
	}

	/// <summary>
	/// The special name's pattern, else one of the patterns that no special name owns.
	/// </summary>
	int DecidePattern (SqliteDatabase database)
	{
		if (CurrentState.specialName) {
			return CurrentState.specialSentencePattern;
		}
		DataTable table = database.ExecuteQuery ("SELECT DISTINCT pattern FROM Sentence WHERE pattern NOT IN (SELECT sentence FROM SpecialName WHERE jobId <> 0) ORDER BY pattern;");
		return (int)table [HashNumber (4, table.Rows.Count)] ["pattern"];
	}

	/// <summary>
	/// Turns one line of the table into its text, its staging entries {count, label, word[, sub
	/// word]} and its status entries {key, count, gain}. Counts are the length of the text shown
	/// up to the marker.
	/// </summary>
	void BuildLine (int line, string template, string[] keys)
	{
		// The failure lines draw their gains like the lines they replace, so line 5 matches line
		// 2 up to the challenge.
		int drawLine = line;
		if (line == 5) {
			drawLine = 2;
		} else if (line == 6) {
			drawLine = 4;
		}

		if (line == 1) {
			CurrentState.currentSatori = string.Empty;
		}

		StringBuilder text = new StringBuilder ();
		List<string[]> infoList = new List<string[]> ();
		List<string[]> statusList = new List<string[]> ();
		int index = 0;
		foreach (Match marker in MarkerRegex.Matches (template)) {
			text.Append (Fill (template.Substring (index, marker.Index - index), line));
			index = marker.Index + marker.Length;

			string[] parts = marker.Groups [1].Value.Split (':');
			if (parts [0] == "+") {
				int number = statusList.Count;
				// The first gain of a line always goes to the highest status.
				string key = keys [0];
				if (number > 0) {
					key = keys [HashNumber (100 + drawLine * 10 + number, keys.Length)];
				}
				statusList.Add (new string[]{ key, text.Length.ToString (), DrawGain (drawLine, number).ToString () });
			} else {
				string word = Fill (parts [1], line);
				text.Append (word);
				if (parts.Length > 2) {
					infoList.Add (new string[]{ text.Length.ToString (), parts [0], word, Fill (parts [2], line) });
				} else {
					infoList.Add (new string[]{ text.Length.ToString (), parts [0], word });
				}

				if (parts [0] == "middle1-Said") {
					CurrentState.currentSatori = word;
				} else if (parts [0] == "end-Life") {
					if (line == 6) {
						failureLife = word;
					} else {
						successLife = word;
					}
				}
			}
		}
		text.Append (Fill (template.Substring (index), line));

		lines [line] = text.ToString ();
		stagingInfoBox [line] = infoList.ToArray ();
		stagingStatusBox [line] = statusList.ToArray ();
	}

	/// <summary>
	/// $name is the baby's name and $job the job: with the success prefix on line 4 and the failure
	/// prefix on line 6, the lines that are shown only after that answer.
	/// </summary>
	string Fill (string val, int line)
	{
		return PlaceholderRegex.Replace (val, match => {
			if (match.Groups [1].Value == "name") {
				return CurrentState.name;
			}
			if (line == 4) {
				return CurrentState.currentPreJobGood + jobName;
			}
			if (line == 6) {
				return CurrentState.currentPreJobBad + jobName;
			}
			return jobName;
		});
	}

	/// <summary>
	/// A gain from a window of GainValues that rises with the rarity of the baby. A Normal baby
	/// gets 2 to 10 a gain (about Lv 50 a life), a God baby 80 to 5000.
	/// </summary>
	int DrawGain (int line, int number)
	{
		int lowest;
		int count = 6;
		switch (CurrentState.spirit) {
		case "Rare":
			lowest = 1;
			break;
		case "SRare":
			lowest = 2;
			break;
		case "SSRare":
			lowest = 3;
			break;
		case "SSSRare":
		case "Neko":
		case "Ribon":
			lowest = 4;
			break;
		case "ExRare":
		case "Gao":
		case "Kuma":
			lowest = 5;
			break;
		case "Demon":
		case "Nezumi":
			lowest = 7;
			count = 4;
			break;
		case "God":
			lowest = 8;
			count = 4;
			break;
		default:
			lowest = 0;
			break;
		}
		return GainValues [lowest + HashNumber (200 + line * 10 + number, count)];
	}

	/// <summary>
	/// The statuses that the baby has (value above 0), highest first. With none, the first key.
	/// </summary>
	static string[] BabyStatusKeys ()
	{
		List<string> keys = new List<string> ();
		foreach (string key in StatusKeys) {
			if (StatusValue (key) > 0) {
				keys.Add (key);
			}
		}
		// A stable sort, so ties keep the order of StatusKeys.
		keys.Sort ((a, b) => {
			int order = StatusValue (b).CompareTo (StatusValue (a));
			if (order != 0) {
				return order;
			}
			return System.Array.IndexOf (StatusKeys, a).CompareTo (System.Array.IndexOf (StatusKeys, b));
		});
		if (keys.Count == 0) {
			keys.Add (StatusKeys [0]);
		}
		return keys.ToArray ();
	}

	static string HighestStatusKey ()
	{
		return BabyStatusKeys () [0];
	}

	/// <summary>
	/// The value of a status of CurrentState by its key.
	/// </summary>
	public static int StatusValue (string key)
	{
		return (int)typeof (CurrentState).GetField (key).GetValue (null);
	}

	/// <summary>
	/// A number from 0 to max - 1 drawn from CurrentState.statusHash. Each salt gives its own
	/// draw; the same hash always gives the same number.
	/// </summary>
	public static int HashNumber (int salt, int max)
	{
		unchecked {
			uint value = 2166136261u ^ (uint)salt * 2654435761u;
			foreach (char c in CurrentState.statusHash) {
				value = (value ^ c) * 16777619u;
			}
			value ^= value >> 15;
			value *= 2246822519u;
			value ^= value >> 13;
			return (int)(value % (uint)max);
		}
	}

	/// <summary>
	/// Records the job as reached on this route ("S" or "F"). The first time a job is reached it is
	/// queued as a trophy and its effect applies. Called when the staging ends, so the failure
	/// route's life is set here too.
	/// </summary>
	public void writeJobIdToData (string SorF)
	{
		if (SorF == "F") {
			CurrentState.currentLife = failureLife;
		}
		if (CurrentState.currentJobID < 0) {
			return;
		}

		List<string> jobRecord = DataManager.LoadData4.JobRecord;
		string jobId = CurrentState.currentJobID.ToString ();
		bool firstTime = !jobRecord.Exists (record => record.StartsWith (jobId + ":"));
		string entry = jobId + ":" + SorF;
		if (!jobRecord.Contains (entry)) {
			jobRecord.Add (entry);
		}

		if (firstTime) {
			if (CurrentState.trophyStock == null) {
				CurrentState.trophyStock = new List<string[]> ();
			}
			CurrentState.trophyStock.Add (new string[]{ "Job", jobId });

			var database = new SqliteDatabase ("GameFour2.db");
			DataTable table = database.ExecuteQuery ("SELECT effectNo, effectVal FROM Job WHERE id = @p0;", CurrentState.currentJobID);
			if (table.Rows.Count > 0) {
				CollectionPanelManager.ApplyEffect ((int)table [0] ["effectNo"], (int)table [0] ["effectVal"]);
			}
		}
	}

	/// <summary>
	/// The Japanese display name of a status key ("Sports" gives "スポーツ"). An unknown key is
	/// returned as it is.
	/// </summary>
	public static string ConvertStatusText (string key)
	{
		int index = System.Array.IndexOf (StatusKeys, key);
		if (index < 0) {
			return key;
		}
		return StatusNames [index];
	}
}
