using UnityEngine;

public class PlayGameButtonManager : MonoBehaviour
{
    [SerializeField] private LocalizeText localizeTextScript;
    [SerializeField] private string startGameTextKey;
    [SerializeField] private string continueGameTextKey;
    [SerializeField] private SceneIndexes startStoryScene;

    private SceneIndexes sceneToLoad;

    void Start()
    {
        InitializeButton();
        DeleteGameProgress.OnProgressDeleted += InitializeButton;
    }

    void InitializeButton() {
        // Set the text and with that the scene to load
        if (startGameTextKey == "") {
            Debug.LogWarning("Key property in PlayGameButtonManager component should not be empty.");
        }
        if (continueGameTextKey == "") {
            Debug.LogWarning("Key property in PlayGameButtonManager component should not be empty.");
        }

        // Comprobar si el jugador tiene progreso guardado
        if (SaveState.FurthestChapterUnlocked() > 0) {
            // El jugador tiene capitulos desbloqueados. Le mostamos continue y llevamos al capitulo mas lejano
            localizeTextScript.key = continueGameTextKey;
            // Largar escena en el index desbloqueado mas alto
            sceneToLoad = ChapterToSceneIndex.GetScene(SaveState.FurthestChapterUnlocked());
        }
        else {
            // El jugador es nuevo, pondremos start, y cargaremos el inicio de la historia o el formulario si no lo ha rellenado
            localizeTextScript.key = startGameTextKey;
            if (startStoryScene == SceneIndexes.FORM) {
                // Start story scene is the form scene. Check if the form has been answered, and send to first scene
                if (SaveState.HasFormBeenAnswered()) {
                    sceneToLoad = SceneIndexes.ESCENA_1;
                } else {
                    sceneToLoad = SceneIndexes.FORM;
                }
            } else {
                // Intro scene is NOT the form. Just load intro scene as is.
                sceneToLoad = startStoryScene;
            }
        }

        localizeTextScript.SetTextLocalized();
    }

    public void LoadScene() {
        SceneLoader.Instance.LoadScene((int)sceneToLoad);
    }

    void OnDestroy() {
        DeleteGameProgress.OnProgressDeleted -= InitializeButton;
    }
}
