// Stand-in for I2 Localization (I2.Loc): English terms read from Resources/Terms.csv. It is not I2 Localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    /// <summary>One term's translations (only English here).</summary>
    public class TermData
    {
        public string[] Languages;
    }

    /// <summary>Looks terms up in Resources/Terms.csv (header "Term,English", then "term,text"; a text in
    /// double quotes may hold commas, line breaks and "" for a quote). Read once, on first use.</summary>
    public static class LocalizationManager
    {
        static Dictionary<string, TermData> terms;

        public static TermData GetTermData(string term)
        {
            if (terms == null) terms = Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Terms.csv"));
            return terms.TryGetValue(term, out TermData data) ? data : null;
        }

        /// <summary>The English text of the term, or "" when the term is missing.</summary>
        public static string GetTranslation(string Term)
        {
            TermData data = GetTermData(Term);
            return data == null ? "" : data.Languages[0];
        }

        static Dictionary<string, TermData> Load(string file)
        {
            Dictionary<string, TermData> result = new Dictionary<string, TermData>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            string text = File.ReadAllText(file);
            bool quoted = false, header = true;
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n')
                {
                    row.Add(cell.ToString().TrimEnd('\r'));
                    cell.Clear();
                    if (!header && row.Count > 1 && row[0].Length > 0)
                        result[row[0]] = new TermData { Languages = new[] { row[1] } };
                    header = false;
                    row.Clear();
                }
                else cell.Append(c);
            }
            return result;
        }
    }
}
