/*
 * Load turns the CSV asset into Row objects: ParseCsv splits the text into records of fields, the
 * first record is the header, and each later cell goes by reflection into the Row field named by
 * its trimmed header cell. GetRowList hands out the same list that each Load clears and refills.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The text table: CSV with a header row (Id and one column per language); a field holding a comma,
// a quote or a line break is quoted, a quote inside it doubled.
public class StringTable
{
	public class Row
	{
		public string Id;
		public string English;
		public string Korean;
		public string Japanese;
		public string ChineseSimplified;
		public string ChineseTraditional;
		public string Spanish;
		public string Thai;
		public string Vietnamese;
	}

	private List<Row> rowList = new List<Row>();

	public void Load(TextAsset asset)
	{
		rowList.Clear();
		List<List<string>> records = ParseCsv(asset.text);
		if (records.Count == 0)
		{
			return;
		}
		List<string> header = records[0];
		for (int i = 1; i < records.Count; i++)
		{
			List<string> record = records[i];
			Row row = new Row();
			// A record shorter than the header leaves the remaining fields null, and cells past
			// the header are ignored.
			for (int col = 0; col < header.Count && col < record.Count; col++)
			{
				var field = typeof(Row).GetField(header[col].Trim());
				if (field != null)
				{
					field.SetValue(row, record[col]);
				}
			}
			// A blank line parses as one empty field, so it is dropped here along with any row
			// that has no Id.
			if (!string.IsNullOrEmpty(row.Id))
			{
				rowList.Add(row);
			}
		}
	}

	public List<Row> GetRowList()
	{
		return rowList;
	}

	private static List<List<string>> ParseCsv(string text)
	{
		var records = new List<List<string>>();
		var record = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"')
				{
					field.Append(c);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					// Inside quotes, two quotes in a row stand for one quote, and a lone quote
					// ends the quoted part.
					field.Append('"');
					i++;
				}
				else
				{
					quoted = false;
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				record.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				// A CR followed by LF counts as a single line break.
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				record.Add(field.ToString());
				field.Clear();
				records.Add(record);
				record = new List<string>();
			}
			else
			{
				field.Append(c);
			}
		}
		// Keeps a last line that has no trailing break, while text ending in a break adds no empty
		// record.
		if (field.Length > 0 || record.Count > 0)
		{
			record.Add(field.ToString());
			records.Add(record);
		}
		return records;
	}
}
