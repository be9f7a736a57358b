/*
 * Stores localization settings as an asset and turns a language code into a LanguageCode value.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationSettings : ScriptableObject
{
    public string[] sheetTitles;
    public bool useSystemLanguagePerDefault = true;
    public string defaultLangCode = "EN";
    
    public static LanguageCode GetLanguageEnum(string langCode)
    {
        langCode = langCode.ToUpper();
        // Compares against enum member names after uppercasing, so "en" matches EN; unknown codes
        // log an error and return EN.
        foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
        {
            if (code + "" == langCode)
            {
                return code;
            }
        }
        Debug.LogError("ERORR: There is no language: [" + langCode + "]");
        return LanguageCode.EN;
    }
}
