/*
 * Parses each text table once and caches it. The indexer returns a list of rows, each row a
 * key-to-text dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// Text tables, each read on first use from Resources/Text/&lt;table&gt;: rows split by a "---"
	/// line, one "key=text" a line.
	/// </summary>
	public static class DrakkarText
	{
		public static readonly TextTables Tables = new TextTables();
	}

	public class TextTables
	{
		readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		public List<Dictionary<string, string>> this[string table]
		{
			get
			{
				List<Dictionary<string, string>> rows;
				if (tables.TryGetValue(table, out rows)) return rows;
				// Row 0 always exists, so keys before the first "---" land in it. A missing file
				// yields just that empty row, and that result is cached too.
				rows = new List<Dictionary<string, string>> { new Dictionary<string, string>() };
				TextAsset file = Resources.Load("Text/" + table) as TextAsset;
				foreach (string raw in file == null ? new string[0] : file.text.Split('\n'))
				{
					string line = raw.TrimEnd('\r');
					int eq = line.IndexOf('=');
					if (line == "---") rows.Add(new Dictionary<string, string>());
					else if (eq > 0) rows[rows.Count - 1][line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
				return tables[table] = rows;
			}
		}
	}

	public static class DDebug
	{
		public static void Log(object o) { Debug.Log(o); }
	}
}
