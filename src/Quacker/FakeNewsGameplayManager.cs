/*
 * Runs the minigame's feed. FakeNewsStart switches the app to gameplay and opens the update
 * pop-up. Each CreateNextPost either ends the game or spawns the next post, in list order, under
 * feed. The game is lost as soon as any stat reaches its minimum and won once every post has been
 * shown; ending raises OnFinish and opens the end panel with localized text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quacker
{
    public class FakeNewsGameplayManager : MonoBehaviour
    {
        [SerializeField] private List<PostData> posts = new List<PostData>();
        [SerializeField] private Post postPrefab;
        [SerializeField] private Transform feed;            // the new posts are created here
        [SerializeField] private StatsController stats;
        [SerializeField] private UpdateMessage updateMessage;
        [SerializeField] private EndGamePanel endGamePanel;
        public ConditionsButton conditionsButtonScript;

        [HideInInspector] public Post currentPost;
        [HideInInspector] public bool gameEnded;
        private int nextPostIndex = 0;

        public delegate void FinishEvent(bool win);
        public static event FinishEvent OnFinish;

        public void FakeNewsStart()
        {
            AppManager.Instance.state = AppManager.AppState.Gameplay;
            updateMessage.OpenUpdatePopUp();
        }

        public void CreateNextPost()
        {
            // The loss check comes first, so reaching a minimum on the last post still loses.
            if (stats.SomeStatReachedMinValue())
            {
                EndGame(false);
                return;
            }
            if (nextPostIndex >= posts.Count)
            {
                EndGame(true);
                return;
            }

            currentPost = Instantiate(postPrefab, feed);
            currentPost.SetPostData(posts[nextPostIndex]);
            StartCoroutine(currentPost.PostIn());
            nextPostIndex++;
        }

        private void EndGame(bool win)
        {
            gameEnded = true;
            if (OnFinish != null) OnFinish(win);

            if (win)
            {
                // 0 strikes give 3 stars, 1 gives 2 and 2 gives 1; any value other than 3 or 2
                // picks the one-star text.
                int stars = 3 - stats.strikes.value;
                string key = (stars == 3) ? "mj_quacker1_fakenew_ganar_3estrellas" : (stars == 2) ? "mj_quacker1_fakenew_ganar_2estrellas" : "mj_quacker1_fakenew_ganar_1estrella";
                endGamePanel.OpenWinPanel(LangResolver.Instance.RetrieveTextValue(key), stars);
            }
            else
            {
                endGamePanel.OpenGameOverPanel(LangResolver.Instance.RetrieveTextValue("mj_quacker1_fakenew_perder"));
            }
        }
    }
}
