using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Special trophies and the trophy panels shown on the result. Sits on the "MainManager" object.
/// </summary>
public class CollectionPanelManager : MonoBehaviour
{
	/// <summary>
	/// A prefab: a root with an Animator and an Image, and the children "Icon" (Image) and
	/// "NameText" (Text).
	/// </summary>
	public GameObject trophyPanel;

	/// <summary>
	/// Marks each special trophy whose score this life reached and that was not earned yet, queues
	/// it for the result and applies its effect. Trophies without a score (needScore 0) are given
	/// elsewhere.
	/// </summary>
	public static void TrophyCheck (long score)
	{
		var database = new SqliteDatabase ("GameFour2.db");
		DataTable table = database.ExecuteQuery ("SELECT id, effectNo, effectVal FROM SpecialTrophy WHERE needScore > 0 AND needScore <= @p0 ORDER BY id;", score);
		foreach (DataRow row in table.Rows) {
			int id = (int)row ["id"];
			if (DataManager.LoadData4.SpecialTrophy [id] != 0) {
				continue;
			}
			DataManager.LoadData4.SpecialTrophy [id] = 1;
			if (CurrentState.trophyStock == null) {
				CurrentState.trophyStock = new List<string[]> ();
			}
			CurrentState.trophyStock.Add (new string[]{ "Special", id.ToString () });
			ApplyEffect ((int)row ["effectNo"], (int)row ["effectVal"]);
		}
	}

	/// <summary>
	/// The effect of a job or a trophy. 1 raises the chance of a rarer baby by effectVal percent;
	/// 0 is none.
	/// </summary>
	public static void ApplyEffect (int effectNo, int effectVal)
	{
		if (effectNo == 1) {
			DataManager.LoadData4.BabyRarelityUp += effectVal;
		}
	}

	/// <summary>
	/// A new trophy panel filled from table[row] (name, and iconColor as "#rrggbb"). A trophy not
	/// got shows no name and a grey icon. The caller places it.
	/// </summary>
	public GameObject CreateTrophyPanel (DataTable table, int row, int fontSize, bool got)
	{
		GameObject trophyPanelIns = Instantiate (trophyPanel);
		Text nameText = trophyPanelIns.transform.Find ("NameText").GetComponent<Text> ();
		Image icon = trophyPanelIns.transform.Find ("Icon").GetComponent<Image> ();
		nameText.fontSize = fontSize;

		Color iconColor;
		if (got) {
			nameText.text = (string)table [row] ["name"];
			if (ColorUtility.TryParseHtmlString ((string)table [row] ["iconColor"], out iconColor)) {
				icon.color = iconColor;
			}
		} else {
			nameText.text = "？？？";
			icon.color = new Color (0.5f, 0.5f, 0.5f);
		}
		return trophyPanelIns;
	}
}
