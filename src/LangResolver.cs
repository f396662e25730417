/*
 * Loads the localized strings of one selected language from every text asset in the Resources
 * "Localization" folder into a key-to-text dictionary, and answers lookups for the Localize
 * components and selectors. Only one persistent instance is kept. Awake picks the language from
 * the saved preference or the system language, then fills the dictionary. ChangeLanguage saves the
 * choice and refills the dictionary before it raises OnLanguageChanged, so subscribers that call
 * RetrieveTextValue get the new strings.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class LangResolver : MonoBehaviour
{
    private static LangResolver _instance;
    public static LangResolver Instance { get { return _instance; } }

    private Dictionary<string, string> _lang = new Dictionary<string, string>();

    private const char separator = ';';
    /// <summary>
    /// Every occurrence of this character is removed from each loaded value.
    /// </summary>
    private const char deleteCharacter = '�';

    [SerializeField] private AvailableLanguages selectedLanguage;

    public delegate void Event();
    /// <summary>
    /// Raised only after the dictionary has been refilled; the Localize components and
    /// ScreenModeSelector subscribe to it.
    /// </summary>
    public static Event OnLanguageChanged;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            // SaveState returns -1 when no language was ever stored, so the system language
            // decides on first run.
            int savedLanguage = SaveState.RetrievePreferredLanguageIndex();
            if (savedLanguage == -1)
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Catalan:
                        selectedLanguage = AvailableLanguages.CA;
                        break;
                    case SystemLanguage.English:
                        selectedLanguage = AvailableLanguages.EN;
                        break;
                    case SystemLanguage.Spanish:
                        selectedLanguage = AvailableLanguages.ES;
                        break;
                    default:
                        selectedLanguage = AvailableLanguages.EN;
                        break;
                }
            }
            else
            {
                selectedLanguage = (AvailableLanguages)savedLanguage;
            }

            FillDictionaryBySelectedLanguage();
        }


    }

    public void FillDictionaryBySelectedLanguage()
    {
        _lang.Clear();

        TextAsset[] sources = Resources.LoadAll<TextAsset>("Localization");
        if (sources.Length <= 0)
        {
            Debug.LogWarning("No files found in \"Localization\" folder");
            return;
        }
        for (int j = 0; j < sources.Count(); j++)
        {
            List<string> lines = FileParser.SplitString(sources[j].text, '\n');

            // Row 0 of each file is skipped as a header. Each later row is split on ';', where
            // column 0 is the key and column value+1 holds the text, so a language whose enum
            // value is 1 reads column 2.
            for (int i = 1; i < lines.Count; i++)
            {
                List<string> currentLine = FileParser.SplitString(lines[i], separator);
                // Rows with an empty key are skipped, and a key repeated within or across files
                // keeps the last value read.
                if (currentLine[0] != "")
                {
                    _lang[currentLine[0]] = currentLine[(int)selectedLanguage + 1].Replace("\\n", "\n");
                    _lang[currentLine[0]] = _lang[currentLine[0]].Replace($"{deleteCharacter}", string.Empty);
                }
            }
        }


    }

    public string RetrieveTextValue(string key, UnityEngine.Object textObject = null)
    {
        if (_lang.ContainsKey(key))
        {
            return _lang[key];
        }
        else
        {
            // A missing key returns an empty string, which callers treat as "keep the current
            // text"; textObject lets the log entry point at the asking object.
            Debug.Log($"Key [{key}] not found in the language dictionary.", textObject);
            return "";
        }
    }

    public void ChangeLanguage(AvailableLanguages newLanguage)
    {
        selectedLanguage = newLanguage;
        SaveState.StorePreferredLanguage(selectedLanguage);
        FillDictionaryBySelectedLanguage();
        if (OnLanguageChanged != null)
        {
            OnLanguageChanged();
        }
    }

    public AvailableLanguages GetSelectedLanguage()
    {
        return selectedLanguage;
    }
}
