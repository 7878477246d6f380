// Stand-in for the I2 Localization plugin (I2.Loc): ScriptLocalization.Get reads the game's terms
// file (setting GAME_TERMS_PATH, default terms.tsv beside the program) for the current language;
// a term with no text there comes back as the term itself. The chosen language is kept in
// PlayerPrefs, as the plugin does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string current;

        // A new start reads the chosen language from PlayerPrefs again.
        internal static void Restart()
        {
            current = null;
        }

        public static string CurrentLanguage
        {
            get { return current ?? (current = PlayerPrefs.GetString("I2 Language", ScriptLocalization.Languages[0])); }
            set
            {
                current = value;
                PlayerPrefs.SetString("I2 Language", value);
            }
        }
    }

    public static class ScriptLocalization
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;

        internal static List<string> Languages
        {
            get
            {
                Load();
                return languages;
            }
        }

        static void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            languages = new List<string> { "Korean" };
            string path = EngineHost.Setting("GAME_TERMS_PATH", Path.Combine(AppContext.BaseDirectory, "terms.tsv"));
            if (!File.Exists(path)) return;
            string[] lines = File.ReadAllLines(path);
            languages = new List<string>(lines[0].Split('\t'));
            languages.RemoveAt(0);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells[0].Length > 0) terms[cells[0]] = cells;
            }
        }

        public static string Get(string term)
        {
            Load();
            int column = languages.IndexOf(LocalizationManager.CurrentLanguage) + 1;
            if (terms.TryGetValue(term, out var cells) && column > 0 && column < cells.Length && cells[column].Length > 0)
                return cells[column].Replace("\\n", "\n");
            return term;
        }
    }
}
