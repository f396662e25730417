/*
 * Confirm-dialog flow for wiping saved progress. Opening the pop-up disables the back button, and
 * either confirming or cancelling closes it and re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteGameProgress : MonoBehaviour
{
    public delegate void Event();
    public static event Event OnProgressDeleted;

    // Referencias
    [SerializeField] private GameObject confirmationPopUpMenu;
    [SerializeField] private Button backBtn;

    public void OpenConfirmationPopUpMenu() {
        confirmationPopUpMenu.SetActive(true);
        backBtn.interactable = false;
    }

    public void ConfirmDeleteProgress() {
        SaveState.ResetUnlockedChapters();
        SaveState.ResetTutorialsOpened();

        // Raised after both resets so listeners such as PlayGameButtonManager read the cleared
        // save.
        if (OnProgressDeleted != null) OnProgressDeleted();

        confirmationPopUpMenu.SetActive(false);
        backBtn.interactable = true;
    }

    public void CancelDeleteProgress() {
        confirmationPopUpMenu.SetActive(false);
        backBtn.interactable = true;
    }
}
