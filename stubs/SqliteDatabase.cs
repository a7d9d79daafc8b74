// Stands in for the Unity SQLite plug-in (SqliteDatabase, DataTable, DataRow): a replacement that
// hands the queries on to Microsoft.Data.Sqlite. The database file lives under
// Application.persistentDataPath and is built on first use from StreamingAssets/GameFour2.sql.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// One database file. Each query opens and closes its own connection (no pooling), so a test can
/// delete the save folder between runs.
/// </summary>
public class SqliteDatabase
{
	private readonly string connectionString;

	/// <summary>
	/// Opens persistentDataPath/name. When the file is missing it is made by running the whole
	/// script StreamingAssets/ (name with the extension .sql).
	/// </summary>
	public SqliteDatabase (string name)
	{
		string path = Path.Combine (Application.persistentDataPath, name);
		connectionString = new SqliteConnectionStringBuilder {
			DataSource = path,
			Pooling = false
		}.ToString ();
		if (!File.Exists (path)) {
			Create (path, Path.Combine (Application.streamingAssetsPath, Path.ChangeExtension (name, ".sql")));
		}
	}

	private void Create (string path, string scriptPath)
	{
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		using (SqliteConnection connection = new SqliteConnection (connectionString)) {
			connection.Open ();
			using (SqliteCommand command = connection.CreateCommand ()) {
				command.CommandText = File.ReadAllText (scriptPath);
				command.ExecuteNonQuery ();
			}
		}
	}

	public DataTable ExecuteQuery (string query)
	{
		return ExecuteQuery (query, new object[0]);
	}

	/// <summary>
	/// values[i] is bound as the parameter @p{i}. A statement that returns no columns gives an
	/// empty table.
	/// </summary>
	public DataTable ExecuteQuery (string query, params object[] values)
	{
		DataTable table = new DataTable ();
		using (SqliteConnection connection = new SqliteConnection (connectionString)) {
			connection.Open ();
			using (SqliteCommand command = connection.CreateCommand ()) {
				command.CommandText = query;
				for (int i = 0; i < values.Length; i++) {
					command.Parameters.AddWithValue ("@p" + i, values [i] ?? DBNull.Value);
				}
				using (SqliteDataReader reader = command.ExecuteReader ()) {
					while (reader.Read ()) {
						DataRow row = new DataRow ();
						for (int column = 0; column < reader.FieldCount; column++) {
							row.Set (reader.GetName (column), ReadValue (reader.GetValue (column)));
						}
						table.Rows.Add (row);
					}
				}
			}
		}
		return table;
	}

	/// <summary>
	/// INTEGER as int (long only when it does not fit), REAL as float, TEXT as string, NULL as
	/// null.
	/// </summary>
	private static object ReadValue (object value)
	{
		if (value is DBNull) {
			return null;
		}
		if (value is long) {
			long number = (long)value;
			if (number >= int.MinValue && number <= int.MaxValue) {
				return (int)number;
			}
			return number;
		}
		if (value is double) {
			return (float)(double)value;
		}
		return value;
	}
}

/// <summary>
/// The rows of one query, read as table.Rows[i]["col"] or table[i]["col"].
/// </summary>
public class DataTable
{
	public List<DataRow> Rows = new List<DataRow> ();

	public DataRow this [int index] {
		get { return Rows [index]; }
	}
}

/// <summary>
/// One row, read as row["col"].
/// </summary>
public class DataRow
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object> ();

	public object this [string column] {
		get { return values [column]; }
	}

	internal void Set (string column, object value)
	{
		values [column] = value;
	}
}
