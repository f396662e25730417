/*
 * Fills a TMP dropdown's options, in order, with the localized texts of dropdownKeys and rebuilds
 * them whenever LangResolver announces a language change. It subscribes in Start and unsubscribes
 * in OnDestroy.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

[RequireComponent(typeof(TMP_Dropdown))]
public class LocalizeDropdown : MonoBehaviour
{

    public List<string> dropdownKeys;
    private TMP_Dropdown dropdown;

    private void Awake()
    {
        dropdown = GetComponent<TMP_Dropdown>();
    }

    private void Start()
    {
        foreach (string element in dropdownKeys)
        {
            if (element == "")
            {
                Debug.LogWarning($"The LocalizeDropdown component should not have empty values.", dropdown);
                // Only the first empty key is reported; a missing key gives an empty option.
                break;
            }
        }
        SetOptionTextsLocalized();
        LangResolver.OnLanguageChanged += SetOptionTextsLocalized;
    }

    public void SetOptionTextsLocalized()
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<TMP_Dropdown>();
        }
        // Options are replaced as a whole, so they stay one-to-one with dropdownKeys.
        dropdown.ClearOptions();

        List<string> optionTexts = new List<string>();
        foreach (string key in dropdownKeys)
        {
            optionTexts.Add(LangResolver.Instance.RetrieveTextValue(key, dropdown));
        }

        dropdown.AddOptions(optionTexts);
    }

    /// <summary>
    /// Takes the resolver as an argument because LangResolver.Instance is assigned only in its
    /// Awake and may be unset outside play.
    /// </summary>
    public void SetOptionTextsLocalizedFromEditor(LangResolver langResolver)
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<TMP_Dropdown>();
        }
        dropdown.ClearOptions();

        List<string> optionTexts = new List<string>();
        foreach (string key in dropdownKeys)
        {
            optionTexts.Add(langResolver.RetrieveTextValue(key, dropdown));
        }

        dropdown.AddOptions(optionTexts);
    }

    private void OnDestroy()
    {
        LangResolver.OnLanguageChanged -= SetOptionTextsLocalized;
    }
}
