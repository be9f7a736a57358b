// Stand-in for the localization package's Language and LanguageCode: per-language key/text tables
// read from Resources "Languages/<CODE>" (one KEY=Text a line, "#" starts a comment, "\n" is a
// line break); a missing key shows as the key; the chosen language is kept in PlayerPrefs and
// EN is used when nothing was chosen.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode
{
    EN,
    PL,
    RU,
    TH
}

public static class Language
{
    private const string _prefsKey = "M2H_lastLanguage";
    private const LanguageCode _defaultLanguage = LanguageCode.EN;

    private static bool _loaded;
    private static LanguageCode _currentLanguage;
    private static Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static event Action onLanguageChanged;

    static Language()
    {
        Engine.OnReset += delegate
        {
            _loaded = false;
            _texts = new Dictionary<string, string>();
            onLanguageChanged = null;
        };
    }

    public static LanguageCode CurrentLanguage()
    {
        EnsureLoaded();
        return _currentLanguage;
    }

    public static string Get(string key)
    {
        EnsureLoaded();
        string text;
        if (key != null && _texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// Switches to the language of the code ("EN", "pl"...) when its table ships with the game,
    /// keeps it in PlayerPrefs and raises onLanguageChanged; otherwise keeps the current one.
    /// </summary>
    public static bool SwitchLanguage(string langCode)
    {
        EnsureLoaded();
        LanguageCode code;
        if (!Enum.TryParse(langCode == null ? "" : langCode.Trim().ToUpperInvariant(), out code) || !Enum.IsDefined(typeof(LanguageCode), code))
        {
            Debug.LogError("Language: there is no language [" + langCode + "]");
            return false;
        }
        Dictionary<string, string> texts = LoadTable(code);
        if (texts == null)
        {
            Debug.LogError("Language: no texts for [" + code + "]");
            return false;
        }
        _currentLanguage = code;
        _texts = texts;
        PlayerPrefs.SetString(_prefsKey, code.ToString());
        PlayerPrefs.Save();
        Debug.Log("Language: switched to " + code);
        onLanguageChanged?.Invoke();
        return true;
    }

    private static void EnsureLoaded()
    {
        if (_loaded)
        {
            return;
        }
        _loaded = true;
        LanguageCode code;
        Dictionary<string, string> texts = null;
        if (Enum.TryParse(PlayerPrefs.GetString(_prefsKey, _defaultLanguage.ToString()), out code) && Enum.IsDefined(typeof(LanguageCode), code))
        {
            texts = LoadTable(code);
        }
        if (texts == null)
        {
            code = _defaultLanguage;
            texts = LoadTable(code) ?? new Dictionary<string, string>();
        }
        _currentLanguage = code;
        _texts = texts;
    }

    private static Dictionary<string, string> LoadTable(LanguageCode code)
    {
        TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
        if (asset == null)
        {
            return null;
        }
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (string rawLine in asset.text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int separator = line.IndexOf('=');
            if (line.Length == 0 || line.StartsWith("#") || separator <= 0)
            {
                continue;
            }
            texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
        }
        return texts;
    }
}
