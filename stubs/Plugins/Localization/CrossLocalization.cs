// Small working replacement for Plugin.Localization: languages loaded from a CSV table whose
// header row is "key,<culture>,<culture>..." and whose other rows are "key,<text>,<text>...".
// Fields may be quoted ("a, b" or "say ""hi"""). A key missing in the current culture falls back
// to the first language; an unknown key reads as the key itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Plugin.Localization.Abstractions;

namespace Plugin.Localization.Abstractions
{
    public interface ILocalization
    {
        string this[string key] { get; }
        IList<CultureInfo> Languages { get; }
        CultureInfo CurrentCulture { get; set; }
        bool LeaveUnusedLanguages { get; set; }
        void LoadLanguagesFromString(string csv);
    }
}

namespace Plugin.Localization
{
    public static class CrossLocalization
    {
        public static ILocalization Current { get; } = new CsvLocalization();
    }

    class CsvLocalization : ILocalization
    {
        readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
        CultureInfo currentCulture = CultureInfo.CurrentUICulture;
        bool leaveUnusedLanguages = true;

        public IList<CultureInfo> Languages { get; } = new List<CultureInfo>();

        public CultureInfo CurrentCulture
        {
            get { return currentCulture; }
            set { currentCulture = value; DropUnusedLanguages(); }
        }

        public bool LeaveUnusedLanguages
        {
            get { return leaveUnusedLanguages; }
            set { leaveUnusedLanguages = value; DropUnusedLanguages(); }
        }

        public string this[string key]
        {
            get
            {
                foreach (var culture in new[] { currentCulture.Name, Languages.FirstOrDefault()?.Name })
                {
                    if (culture != null && texts.TryGetValue(culture, out var table) && table.TryGetValue(key, out var text))
                        return text;
                }
                return key;
            }
        }

        public void LoadLanguagesFromString(string csv)
        {
            var rows = ParseRows(csv);
            if (rows.Count == 0)
                return;
            var cultures = rows[0].Skip(1).Select(name => new CultureInfo(name.Trim())).ToList();
            foreach (var culture in cultures)
            {
                if (!texts.ContainsKey(culture.Name))
                {
                    texts[culture.Name] = new Dictionary<string, string>();
                    Languages.Add(culture);
                }
            }
            foreach (var row in rows.Skip(1).Where(r => r.Count > 1 && r[0].Length > 0))
            {
                for (int i = 0; i < cultures.Count && i + 1 < row.Count; i++)
                    texts[cultures[i].Name][row[0]] = row[i + 1];
            }
            DropUnusedLanguages();
        }

        /// <summary>
        /// Unless unused languages are to be left, only the current culture's table and the
        /// fallback (first) table are kept.
        /// </summary>
        void DropUnusedLanguages()
        {
            if (leaveUnusedLanguages || Languages.Count == 0)
                return;
            var keep = new[] { currentCulture.Name, Languages[0].Name };
            foreach (var culture in Languages.Where(c => !keep.Contains(c.Name)).ToList())
            {
                texts.Remove(culture.Name);
                Languages.Remove(culture);
            }
        }

        static List<List<string>> ParseRows(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else field.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
