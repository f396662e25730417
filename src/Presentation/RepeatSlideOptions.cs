/*
 * Routes the two post-maze choices, repeat or continue, from buttons found as the first and second
 * children. Awake starts them hidden and EndMaze shows them. Each choice updates the maze, the
 * attention value and results, then hides the buttons so they can't be pressed twice.
 */
using UnityEngine;


namespace Presentation
{
    public class RepeatSlideOptions : MonoBehaviour
    {
        [SerializeField] private Slide slideScript;
        [SerializeField] private PresentationMaze maze;
        [SerializeField] private Attention attention;
        [SerializeField] private SlideResultsManager resultsManager;

        private GameObject repeatBtn;
        private GameObject continueBtn;

        private void Awake()
        {
            repeatBtn = transform.GetChild(0).gameObject;
            continueBtn = transform.GetChild(1).gameObject;

            DeactivateButtons();
        }

        public void ActivateButtons()
        {
            repeatBtn.SetActive(true);
            continueBtn.SetActive(true);
        }

        private void DeactivateButtons()
        {
            repeatBtn.SetActive(false);
            continueBtn.SetActive(false);
        }

        public void RepeatSlide()
        {
            maze.RepeatAfterMazeEnded();
            attention.UndoAttentionValue();
            DeactivateButtons();
        }

        public void ContinueToNextSlide()
        {
            // Runs before ContinueAfterMazeEnded, whose NextSlide highlights the following result.
            resultsManager.UnhighlightCurrentResult();
            maze.ContinueAfterMazeEnded();
            attention.SaveLastSlideAttentionValue();
            DeactivateButtons();
        }
    }
}
