// Stand-in for Utage (the visual-novel engine): StringGrid, StringGridRow, AdvColumnName, AdvParser,
// AdvCommandParser, DictionaryString. A grid is a table of strings with a header row of column names.
// Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Utage
{
	public enum AdvColumnName
	{
		Command,
		Arg1,
		Arg2,
		Arg3,
		Arg4,
		Arg5,
		Arg6,
		Text,
		Label,
		Type,
		CharacterName,
		Pattern,
		FileName,
		DecorateName,
		TweenName,
		Interval,
		ScaleVoiceVolume,
		Tag,
		Name0,
	}

	public static class AdvColumnNameExtensions
	{
		public static string QuickToString(this AdvColumnName name) { return name.ToString(); }
	}

	public class StringGrid
	{
		public string Name { get; private set; }
		public List<StringGridRow> Rows { get; private set; }
		readonly Dictionary<string, int> columnIndex = new Dictionary<string, int>();

		public StringGrid(string name, params string[] columnNames)
		{
			Name = name;
			Rows = new List<StringGridRow>();
			for (int i = 0; i < columnNames.Length; ++i)
			{
				if (!string.IsNullOrEmpty(columnNames[i]) && !columnIndex.ContainsKey(columnNames[i]))
					columnIndex.Add(columnNames[i], i);
			}
		}

		public bool TryGetColumnIndex(string columnName, out int index)
		{
			return columnIndex.TryGetValue(columnName, out index);
		}

		public StringGridRow AddRow(params string[] cells)
		{
			var row = new StringGridRow(this, Rows.Count, cells);
			Rows.Add(row);
			return row;
		}
	}

	public class StringGridRow
	{
		public StringGrid Grid { get; private set; }
		public int RowIndex { get; private set; }
		public string[] Strings { get; private set; }

		public StringGridRow(StringGrid grid, int rowIndex, string[] strings)
		{
			Grid = grid;
			RowIndex = rowIndex;
			Strings = strings ?? new string[0];
		}

		// The cell's text, or null when the grid has no such column or the row is shorter.
		public string GetCell(string columnName)
		{
			int index;
			if (Grid == null || !Grid.TryGetColumnIndex(columnName, out index)) return null;
			return GetCell(index);
		}

		public string GetCell(int index)
		{
			return index >= 0 && index < Strings.Length ? Strings[index] : null;
		}

		public T ParseCell<T>(string columnName)
		{
			T value;
			if (!TryParseCell(columnName, out value))
				throw new FormatException(ToErrorString("cannot parse cell " + columnName + " as " + typeof(T).Name));
			return value;
		}

		public T ParseCellOptional<T>(string columnName, T defaultValue)
		{
			T value;
			return TryParseCell(columnName, out value) ? value : defaultValue;
		}

		// False when the cell is missing or empty, or its text doesn't convert to T.
		public bool TryParseCell<T>(string columnName, out T value)
		{
			value = default(T);
			string text = GetCell(columnName);
			if (string.IsNullOrEmpty(text)) return false;
			object parsed;
			if (!TryConvert(text, typeof(T), out parsed)) return false;
			value = (T)parsed;
			return true;
		}

		public static bool TryConvert(string text, Type type, out object value)
		{
			value = null;
			text = text.Trim();
			if (type == typeof(string)) { value = text; return true; }
			if (type == typeof(int)) { int v; if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return false; value = v; return true; }
			if (type == typeof(float)) { float v; if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false; value = v; return true; }
			if (type == typeof(bool)) { bool v; if (!bool.TryParse(text, out v)) return false; value = v; return true; }
			if (type.IsEnum)
			{
				try { value = Enum.Parse(type, text, true); return true; }
				catch (ArgumentException) { return false; }
			}
			try { value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture); return true; }
			catch (Exception) { return false; }
		}

		public string ToErrorString(string message)
		{
			string gridName = Grid != null ? Grid.Name : "";
			return message + "\n<color=red>" + gridName + ":" + (RowIndex + 1) + "</color>\n" + string.Join(",", Strings);
		}
	}

	public static class AdvParser
	{
		public static T ParseCell<T>(StringGridRow row, AdvColumnName name)
		{
			return row.ParseCell<T>(name.QuickToString());
		}

		public static T ParseCellOptional<T>(StringGridRow row, AdvColumnName name, T defaultValue)
		{
			return row.ParseCellOptional<T>(name.QuickToString(), defaultValue);
		}
	}

	public static class AdvCommandParser
	{
		// Scenario labels are written "*Label" in the books; the leading '*' is dropped.
		public static string ParseScenarioLabel(StringGridRow row, AdvColumnName name)
		{
			string label = AdvParser.ParseCell<string>(row, name);
			return label.StartsWith("*") ? label.Substring(1) : label;
		}
	}

	[Serializable]
	public class DictionaryString : Dictionary<string, string>
	{
		// A missing (or null) key reads as an empty string.
		public string Get(string key)
		{
			string value;
			return key != null && TryGetValue(key, out value) ? value : string.Empty;
		}
	}
}
