/*
 * Shows the end-of-minigame panel with a text and a row of star objects, sets the app state to
 * game over and raises OnOpenEndGamePanel. Its buttons call AppManager's restart or back-to-menu
 * callbacks, if any are set, and then fade to the current scene or to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndGamePanel : MonoBehaviour
{
    // Referencias
    [SerializeField] private GameObject panel;
    [SerializeField] private TMP_Text endText;
    [SerializeField] private List<GameObject> stars = new List<GameObject>();

    // EVENTOS
    public delegate void Event();
    public static event Event OnOpenEndGamePanel;

    public void OpenWinPanel(string text, int starsWon) {
        OpenPanel(text, starsWon);
    }

    public void OpenGameOverPanel(string text) {
        OpenPanel(text, 0);
    }

    void OpenPanel(string text, int starsWon) {
        panel.SetActive(true);
        endText.text = text;
        for (int i = 0; i < stars.Count; i++) {
            // With three star objects and starsWon 2, the first two are shown and the third is
            // hidden; the game-over case passes 0 and hides them all.
            stars[i].SetActive(i < starsWon);
        }

        AppManager.Instance.state = AppManager.AppState.GameOver;
        if (OnOpenEndGamePanel != null) OnOpenEndGamePanel();
    }

    // Botones del panel
    public void RestartScene() {
        if (AppManager.Instance.OnRestartScene != null) AppManager.Instance.OnRestartScene();
        SceneLoader.Instance.FadeWhiteToScene(SceneManager.GetActiveScene().buildIndex, -1f);
    }

    public void BackToMenu() {
        if (AppManager.Instance.OnBackToMenu != null) AppManager.Instance.OnBackToMenu();
        SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.MAIN_MENU, -1f);
    }
}
