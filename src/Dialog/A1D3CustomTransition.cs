/*
 * Hands the scene change to a custom fade when DialogSceneManager raises its static
 * custom-transition event. It fades to black into the scene it is given.
 */
using UnityEngine;

namespace Dialog
{
    public class A1D3CustomTransition : MonoBehaviour
    {
        void Start()
        {
            DialogSceneManager.TriggerCustomTransitionEvent += TransitionToNextScene;
        }

        void Update()
        {
            
        }

        void TransitionToNextScene(SceneIndexes nextScene)
        {
            SceneLoader.Instance.FadeBlackToScene((int)nextScene, 1.7f);
        }

        void OnDestroy()
        {
            // The event is a static delegate that outlives this object, so the handler must be
            // removed here.
            DialogSceneManager.TriggerCustomTransitionEvent -= TransitionToNextScene;
        }
    }
}
