/*
 * Turns a like, dislike or report on the current post into stat changes. Each action marks the
 * post as interacted, passes popularity and toxicity deltas and a strike flag to StatsController,
 * reports the action to AnalyticsFakeNews and raises OnActionPerformed. Both collaborators are
 * taken from this GameObject in Awake, so they must sit on the same object.
 */
using UnityEngine;

namespace Quacker
{
    public class ActionsController : MonoBehaviour
    {
        private FakeNewsGameplayManager manager;
        private StatsController stats;

        public delegate void ActionEvent(PostButton.ActionButtonType actionType);
        public static event ActionEvent OnActionPerformed;

        private void Awake()
        {
            manager = GetComponent<FakeNewsGameplayManager>();
            stats = GetComponent<StatsController>();
        }

        public void LikeAction()
        {
            PostData post = manager.currentPost.postData;
            // Dar like a una fake new es un despiste
            PerformAction(PostButton.ActionButtonType.LIKE, post.popularity, post.toxicity, post.isFakeNew);
        }

        public void DislikeAction()
        {
            PostData post = manager.currentPost.postData;
            // A dislike reverses the post's values: popularity 5 and toxicity 2 become -5 and -2,
            // and a fake post still gives a strike.
            PerformAction(PostButton.ActionButtonType.DISLIKE, -post.popularity, -post.toxicity, post.isFakeNew);
        }

        public void ReportAction()
        {
            PostData post = manager.currentPost.postData;
            // Reportar un post verdadero es un fallo
            PerformAction(PostButton.ActionButtonType.REPORT, 0, 0, !post.isFakeNew);
        }

        private void PerformAction(PostButton.ActionButtonType actionType, int popularityAmount, int toxicityAmount, bool getStrike)
        {
            manager.currentPost.alreadyInteracted = true;
            stats.ChangeStats(popularityAmount, toxicityAmount, getStrike);
            AnalyticsFakeNews.Instance.SendActionData(actionType);
            if (OnActionPerformed != null) OnActionPerformed(actionType);
        }
    }
}
