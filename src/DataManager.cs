using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Holds the saved game in static fields, so it outlives scene reloads. Awake reads the save once a
/// run; the copy made by each reload of "Main" finds LoadData set and leaves the game in memory as
/// it is. Each class is one XML file under Application.persistentDataPath.
/// </summary>
public class DataManager : MonoBehaviour
{
	public static GameData LoadData;
	public static GameData2 LoadData2;
	public static GameData4 LoadData4;

	/// <summary>
	/// The story font, used by StagingManager to measure best fit.
	/// </summary>
	public static Font azuki_s;
	public Font azukiFont;

	void Awake ()
	{
		azuki_s = azukiFont;
		if (LoadData == null) {
			LoadCurrentData ();
		}
	}

	/// <summary>
	/// Reads the three files, with defaults for any that is missing. A new SpecialTrophy gets one
	/// flag for each row of the SpecialTrophy table.
	/// </summary>
	private static void LoadCurrentData ()
	{
		LoadData = Read<GameData> ();
		LoadData2 = Read<GameData2> ();
		LoadData4 = Read<GameData4> ();

		if (LoadData4.SpecialTrophy == null) {
			DataTable count = new SqliteDatabase ("GameFour2.db").ExecuteQuery ("SELECT COUNT(*) AS n FROM SpecialTrophy;");
			LoadData4.SpecialTrophy = new int[(int)count.Rows [0] ["n"]];
		}
	}

	public static void SaveCurrentData ()
	{
		Directory.CreateDirectory (Application.persistentDataPath);
		Write (LoadData);
		Write (LoadData2);
		Write (LoadData4);
	}

	/// <summary>
	/// Applies the graphics choice as MainManager.ViewResultCoroutine does: antialiasing on both
	/// cameras for normal (0), off for light. Then saves it.
	/// </summary>
	public void SetGameLightweightLv ()
	{
		bool antialiasing = LoadData2.GameLightweightLv == 0;
		(Camera.main.GetComponent<Antialiasing> ()).enabled = antialiasing;
		(GameObject.FindGameObjectWithTag ("SubCamera").GetComponent<Antialiasing> ()).enabled = antialiasing;
		SaveCurrentData ();
	}

	private static string PathOf (Type type)
	{
		return Path.Combine (Application.persistentDataPath, type.Name + ".xml");
	}

	private static T Read<T> () where T : new()
	{
		string path = PathOf (typeof(T));
		if (!File.Exists (path)) {
			return new T ();
		}
		using (FileStream stream = File.OpenRead (path)) {
			return (T)new XmlSerializer (typeof(T)).Deserialize (stream);
		}
	}

	private static void Write<T> (T data)
	{
		using (FileStream stream = File.Create (PathOf (typeof(T)))) {
			new XmlSerializer (typeof(T)).Serialize (stream, data);
		}
	}
}
