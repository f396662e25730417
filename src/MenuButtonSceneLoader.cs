using UnityEngine;

public class MenuButtonSceneLoader : MonoBehaviour
{
    // Asser en el editor que la escena es correcta.
    [SerializeField] private SceneIndexes sceneToLoad;

    public void LoadScene() {
        SceneLoader.Instance.FadeWhiteToScene((int)sceneToLoad, -1f);
    }

    public void QuitGame() {
        SceneLoader.Instance.QuitGame();
    }
}
