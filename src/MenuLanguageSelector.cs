/*
 * Cycles through the configured language names with next and previous buttons and shows the
 * current name. It tells LangResolver to switch language, using the list index as the
 * AvailableLanguages value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuLanguageSelector : MonoBehaviour
{
    // Las opciones del editor deben estar en el mismo orden que el enumerador EN LangResolver
    [SerializeField] private List<string> languageNames = new List<string>();
    private int languageID;

    [SerializeField] private TMP_Text selectionText;

    void Start() {
        SetDefaultLanguage();
        UpdateSelectionText();
    }

    void SetDefaultLanguage() {
        // Starting from the resolver's current language keeps the displayed name in step with it.
        languageID = (int)LangResolver.Instance.GetSelectedLanguage();
    }

    public void NextLanguage() {
        languageID += 1;
        // The index wraps around: with three names, Next from index 2 goes to 0, and Previous from
        // 0 goes to 2.
        if (languageID == languageNames.Count) {
            languageID = 0;
        }
        UpdateSelectionText();
        LangResolver.Instance.ChangeLanguage((AvailableLanguages)languageID);
    }
    public void PreviousLanguage() {
        languageID -= 1;
        if (languageID == -1) {
            languageID = languageNames.Count - 1;
        }
        UpdateSelectionText();
        LangResolver.Instance.ChangeLanguage((AvailableLanguages)languageID);
    }

    void UpdateSelectionText() {
        selectionText.text = languageNames[languageID];
    }
}
