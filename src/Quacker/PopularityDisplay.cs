/*
 * Shows the follower count as plain integer text; initializing and changing the count do the same
 * write.
 */
using UnityEngine;
using TMPro;

namespace Quacker
{
    public class PopularityDisplay : MonoBehaviour
    {
        [SerializeField] private TMP_Text followersText;

        public void InitializeDisplay(int followers)
        {
            ChangeFollowers(followers);
        }

        public void ChangeFollowers(int followers)
        {
            followersText.text = followers.ToString();
        }
    }
}
