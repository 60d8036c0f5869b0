/*
 * Loads a table of texts per language from Resources and returns the text for a key in the current
 * language. LoadLanguages fills texts from the language columns named in the header row;
 * GetTextLang and SetLang load it first if no load has been done. SetLang raises LanguageChanged
 * on its first call and afterwards only when the language differs. AntiBlackword masks with
 * asterisks, ignoring case, every occurrence of each word from a separately loaded list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class H_Localization
{
    // Resources/Localization: tab-separated table, first row "ID" + one GameLanguage name per column,
    // then one row per text key; '#' in a text is a new line.
    private const string LanguagesFile = "Localization";
    // Resources/Blackwords: one forbidden word a line.
    private const string BlackwordsFile = "Blackwords";

    private static readonly Dictionary<GameLanguage, Dictionary<string, string>> texts = new Dictionary<GameLanguage, Dictionary<string, string>>();
    private static List<string> blackwords;
    private static bool loaded;
    private static bool languageSet;
    private static GameLanguage currentLanguage;

    public static event Action LanguageChanged;

    public static void LoadLanguages(bool reload = true)
    {
        if (loaded && !reload)
            return;
        texts.Clear();
        // loaded is set before reading, so a missing file is not retried by later lookups; only an
        // explicit reload tries again.
        loaded = true;

        TextAsset asset = Resources.Load<TextAsset>(LanguagesFile);
        if (asset == null)
        {
            Debug.LogWarning("H_Localization: no texts in Resources/" + LanguagesFile);
            return;
        }

        string[] lines = asset.text.Split('\n');
        GameLanguage?[] columns = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0)
                continue;
            string[] cells = line.Split('\t');
            // The first non-empty line is the header: columns maps each cell index to its
            // language, left null for column 0 and for cells that do not parse as a GameLanguage.
            if (columns == null)
            {
                columns = new GameLanguage?[cells.Length];
                for (int c = 1; c < cells.Length; c++)
                {
                    if (Enum.TryParse(cells[c].Trim(), out GameLanguage language))
                    {
                        columns[c] = language;
                        if (!texts.ContainsKey(language))
                            texts[language] = new Dictionary<string, string>();
                    }
                }
                continue;
            }
            string key = cells[0].Trim();
            if (key.Length == 0)
                continue;
            for (int c = 1; c < cells.Length && c < columns.Length; c++)
            {
                // An empty cell adds no entry, so GetTextLang falls back for that key; a later row
                // with the same key overwrites the earlier text.
                if (columns[c].HasValue && cells[c].Length > 0)
                    texts[columns[c].Value][key] = cells[c];
            }
        }
    }

    public static void SetLang(GameLanguage language)
    {
        if (!loaded)
            LoadLanguages(false);
        bool changed = !languageSet || currentLanguage != language;
        currentLanguage = language;
        languageSet = true;
        if (changed && LanguageChanged != null)
            LanguageChanged();
    }

    public static string GetTextLang(string key, string fallback = null)
    {
        if (!loaded)
            LoadLanguages(false);
        if (key != null && texts.TryGetValue(currentLanguage, out Dictionary<string, string> table)
            && table.TryGetValue(key, out string text))
            return text;
        // Missing text returns fallback if given, else the key itself, or an empty string for a
        // null key. Before any SetLang, currentLanguage is the GameLanguage default value.
        if (fallback != null)
            return fallback;
        return key ?? string.Empty;
    }

    public static string AntiBlackword(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        if (blackwords == null)
        {
            blackwords = new List<string>();
            TextAsset asset = Resources.Load<TextAsset>(BlackwordsFile);
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    string word = line.Trim();
                    if (word.Length > 0)
                        blackwords.Add(word);
                }
            }
        }

        StringBuilder result = new StringBuilder(text);
        // Matching runs on a lower-cased copy while masking writes into the original by the same
        // indexes, so the case of unmasked text is kept. Example: with the word "bad", "A BAD bad"
        // finds matches at 2 and 6 and becomes "A *** ***".
        string lower = text.ToLowerInvariant();
        foreach (string word in blackwords)
        {
            string lowerWord = word.ToLowerInvariant();
            int index = lower.IndexOf(lowerWord, StringComparison.Ordinal);
            while (index >= 0)
            {
                for (int i = index; i < index + lowerWord.Length; i++)
                    result[i] = '*';
                index = lower.IndexOf(lowerWord, index + lowerWord.Length, StringComparison.Ordinal);
            }
        }
        return result.ToString();
    }
}
