// Stands in for PlayerPrefs: kept in persistentDataPath/playerprefs.txt, one "type key value" a line (tab-separated, escaped).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static Dictionary<string, object> P { get { if (prefs == null) Load(); return prefs; } }
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        internal static IEnumerable<KeyValuePair<string, object>> All => P.OrderBy(p => p.Key, System.StringComparer.Ordinal);

        /// <summary>
        /// Only int and string values here: Unity's PlayerPrefs also has SetFloat, GetFloat and
        /// DeleteKey.
        /// </summary>
        public static void SetInt(string key, int value) => P[key] = value;
        public static void SetString(string key, string value) => P[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteAll() => P.Clear();

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var (k, v) in All)
                sb.Append(v is int ? 'i' : 's').Append('\t').Append(Esc(k)).Append('\t').Append(Esc(v.ToString())).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var f = line.Split('\t');
                if (f.Length != 3) continue;
                string k = Unesc(f[1]), v = Unesc(f[2]);
                prefs[k] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { var c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            return sb.ToString();
        }
    }
}
