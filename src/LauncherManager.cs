using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LauncherManager : MonoBehaviour
{
    // Escena que esta iniciando
    [SerializeField] private SceneIndexes sceneToLoad;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GoToMainMenu());
    }

    IEnumerator GoToMainMenu() {
        yield return null;
        // Aqui uno a la escena principal
        if (sceneToLoad == SceneIndexes.FORM) {
            // Check is the form has been answered, and send to first scene
            if (SaveState.HasFormBeenAnswered()) {
                SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.MAIN_MENU, -1f);
            } else {
                SceneLoader.Instance.FadeWhiteToScene((int)SceneIndexes.FORM, -1f);
            }
        } else {
            SceneLoader.Instance.FadeWhiteToScene((int)sceneToLoad, -1f); // Forzado a otra ocacion. El formulario se abre desde la intro y se debe abrir a si mismo    
        }
        
    }
}
