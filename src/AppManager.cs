/*
 * Persistent singleton holding the app-wide state machine, the device ID, and two kinds of
 * notification: per-instance restart and back-to-menu events, and a static screen-resize event.
 * Awake keeps the first instance alive across scene loads and sets a 60 fps target. Update polls
 * the screen size every frame and raises OnScreenResized when it differs from the last size seen.
 * Pause and resume share stateBeforePause, so resuming returns to whatever state was active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppManager : MonoBehaviour
{
    public enum AppState {
        Menu,
        LoadingScreen,
        Gameplay,
        Pause,
        Tutorial,
        GameOver
    }

    // --- SINGLETON PATTERN
    private static AppManager _instance;
    public static AppManager Instance {
        get{return _instance;}
    }
    // ---

    public AppState state;
    private AppState stateBeforePause;

    // GAMEPLAY DATA
    public bool thereIsAGameStarted;
    public int maxUnlockedLevel;

    // DEVICE ID
    public string deviceID;

    // EVENTOS
    public delegate void Event();
    public Event OnRestartScene;
    public Event OnBackToMenu;

    void Awake() {
        // Singleton Management
        if (_instance != null && _instance != this) {
            // A second copy destroys itself and returns, so only the first instance records the
            // device ID and sets the frame rate. Destroy is deferred, so the return is needed.
            Destroy(this.gameObject);
            return;
        } else {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Get Device unique identifier
        deviceID = SystemInfo.deviceUniqueIdentifier;

        Application.targetFrameRate = 60;

        // Seeding the last known size keeps the first Update from reporting a resize.
        lasScreenSizeInPixels = new Vector2(Screen.width, Screen.height);
    }

    Vector2 lasScreenSizeInPixels;

    public delegate void ScreenResEvent();  // Evento para los que tienen que revisar su aspect ration/resolucion
    public static ScreenResEvent OnScreenResized;
    void Update()
    {
        // Comprobar cambio de resolucion de manera cutre
        if (lasScreenSizeInPixels.x != Screen.width || lasScreenSizeInPixels.y != Screen.height) {
            lasScreenSizeInPixels.x = Screen.width;
            lasScreenSizeInPixels.y = Screen.height;
            
            if (OnScreenResized != null) OnScreenResized();
        }
    }

    public void PauseAppState() {
        // Call once per pause: a second call would store Pause itself as the state to return to.
        stateBeforePause = state;
        state = AppState.Pause;
    }
    public void ResumeAppState() {
        state = stateBeforePause;
    }

    public bool CanBePausedOrUnpaused() {
        return (state == AppState.Gameplay || state == AppState.Pause);
    }

}
