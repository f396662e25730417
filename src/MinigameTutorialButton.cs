/*
 * Opens one tutorial panel per phase and pauses the app only when no panel was already open, so
 * moving between phases does not pause twice. Closing hides the open panel and resumes the app.
 * Every opening fires minigameTutorialOpened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MinigameTutorialButton : MonoBehaviour
{
    // Un panel por fase del tutorial, empezando por la fase 1
    [SerializeField] private List<GameObject> tutorialPanels = new List<GameObject>();
    private GameObject openPanel;

    public static UnityEvent minigameTutorialOpened = new UnityEvent();

    public void OpenTutorial(int phase) {
        if (openPanel == null) AppManager.Instance.PauseAppState();
        // Phases are counted from 1, so phase 1 opens index 0, and a phase of 0 or one past the
        // list throws.
        openPanel = tutorialPanels[phase - 1];
        openPanel.SetActive(true);
        minigameTutorialOpened.Invoke();
    }

    public void CloseTutorial() {
        if (openPanel == null) return;
        openPanel.SetActive(false);
        openPanel = null;
        AppManager.Instance.ResumeAppState();
    }
}
