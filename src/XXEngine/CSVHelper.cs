/*
 * Loads a text table from Resources as a lookup keyed by the first column. Read fetches the asset
 * and maps rows to keys, while Parse does the character-level split into rows and fields,
 * including quoting and line endings.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace XXEngine
{
    /// <summary>
    /// 读 Resources 下的 csv 表（UTF-8，首行表头跳过，逗号分隔，双引号内可含逗号，"" 表示一个引号）。
    /// 返回以第一列为键、其余各列为值的字典；空行跳过，重复的键以后一行为准。
    /// </summary>
    public static class CSVHelper
    {
        public static Dictionary<string, string[]> Read(string path)
        {
            var table = new Dictionary<string, string[]>();
            var asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                // A missing table yields an empty dictionary rather than null, so lookups on it
                // simply find nothing.
                Log.Critical("CSVHelper: no table at Resources/" + path);
                return table;
            }
            var rows = Parse(asset.text.TrimStart('\uFEFF'));
            for (int i = 1; i < rows.Count; i++)
            {
                var row = rows[i];
                // Only a row with a single empty field counts as blank; a line holding just ","
                // has two fields and is kept under the key "".
                if (row.Count == 1 && row[0].Length == 0)
                {
                    continue;
                }
                var values = new string[row.Count - 1];
                row.CopyTo(1, values, 0, values.Length);
                table[row[0]] = values;
            }
            return table;
        }

        private static List<List<string>> Parse(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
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
                    // A quote switches to quoted mode wherever it appears, so ab"c,d"e parses as
                    // the single field abc,de. Inside quotes, commas and line breaks are kept.
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '\n' || c == '\r')
                {
                    // CRLF is consumed as one line end; a lone CR or LF also ends the row.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Length = 0;
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                }
            }
            // A last line without a trailing newline is still added, while text ending in a
            // newline adds no extra empty row.
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
