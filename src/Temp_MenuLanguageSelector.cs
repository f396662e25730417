/*
 * Picks the menu language. The arrow keys or ChangeSelectedLanguage cycle a local index through
 * languageNames, starting from the resolver's current language, and ConfirmLanguage applies it.
 * The index is cast directly to AvailableLanguages, so languageNames must list names in the enum's
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Temp_MenuLanguageSelector : MonoBehaviour
{
    [SerializeField] private List<string> languageNames = new List<string>();
    private int languageID;

    [SerializeField] private TMP_Text selectionText;

    private void Start()
    {
        SetDefaultLanguage();
        UpdateSelectionText();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ChangeSelectedLanguage(true);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ChangeSelectedLanguage(false);
        }
    }

    private void SetDefaultLanguage()
    {
        languageID = ((int)LangResolver.Instance.GetSelectedLanguage());
    }

    public void ChangeSelectedLanguage(bool right)
    {
        if (right)
        {
            languageID++;

            // Wraps both ways: with 3 names, 2 goes to 0 when moving right and 0 goes to 2 when
            // moving left.
            if (languageID == languageNames.Count)
            {
                languageID = 0;
            }
        }
        else
        {
            languageID--;

            if (languageID == -1)
            {
                languageID = languageNames.Count - 1;
            }
        }

        UpdateSelectionText();
    }

    private void UpdateSelectionText()
    {
        selectionText.text = languageNames[languageID];
    }

    public void ConfirmLanguage()
    {
        // ChangeLanguage saves the choice, reloads the strings and notifies subscribers.
        LangResolver.Instance.ChangeLanguage((AvailableLanguages)languageID);
    }
}
