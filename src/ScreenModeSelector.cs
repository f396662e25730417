/*
 * Lets the player cycle through screen modes, each shown by a localized label from selectionKeys,
 * and applies the choice as fullscreen or windowed at the device's last listed resolution. The
 * selection starts at the saved mode, and the label refreshes on each language change.
 * ApplyScreenSettings stores the new mode.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ScreenModeSelector : MonoBehaviour
{
    [SerializeField] private List<string> selectionKeys = new List<string>();
    private int selectionID;

    [SerializeField] private TMP_Text selectionText;

    private void Start()
    {
        InitializeSelection();
        UpdateSelectionText();
        LangResolver.OnLanguageChanged += UpdateSelectionText;
    }

    private void InitializeSelection()
    {
        selectionID = SaveState.RetrievePreferredScreenmode();
    }

    public void NextSelection()
    {
        selectionID++;

        // Wraps forward: with 2 keys, 1 becomes 0.
        if (selectionID == selectionKeys.Count)
        {
            selectionID = 0;
        }

        UpdateSelectionText();
    }

    public void PreviousSelection()
    {
        selectionID--;

        if (selectionID == -1)
        {
            selectionID = selectionKeys.Count - 1;
        }

        UpdateSelectionText();
    }

    private void UpdateSelectionText()
    {
        string localizedText = LangResolver.Instance.RetrieveTextValue(selectionKeys[selectionID]);
        // Shows the raw key when it has no translation.
        selectionText.text = (localizedText != "") ? localizedText : selectionKeys[selectionID];
    }

    public void ApplyScreenSettings()
    {
        // Nothing changes if the selection matches the saved mode.
        if (SaveState.RetrievePreferredScreenmode() == selectionID)
        {
            return;
        }

        switch (selectionID)
        {
            // IDs 0 and 1 use the last entry of Screen.resolutions, or 1920 by 1080 when that list
            // is empty. Other IDs change no resolution but are still saved.
            case 0: // fullscreen
                if (Screen.resolutions.Length > 0)
                {
                    Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
                }
                else
                {
                    Debug.Log("Screen doesn't have a supported resolution");
                    Screen.SetResolution(1920, 1080, true);
                }
                break;
            case 1: // windowed
                if (Screen.resolutions.Length > 0)
                {
                    Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, false);
                }
                else
                {
                    Debug.Log("Screen doesn't have a supported resolution");
                    Screen.SetResolution(1920, 1080, false);
                }
                break;
        }

        // Saved after applying, so a later call with the same ID returns early.
        SaveState.StorePreferredScreenMode(selectionID);
    }

    private void OnDestroy()
    {
        LangResolver.OnLanguageChanged -= UpdateSelectionText;
    }
}
