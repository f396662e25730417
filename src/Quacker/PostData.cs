/*
 * An asset that holds one post: text keys, sprites, the popularity and toxicity deltas that
 * actions apply, and whether the post is fake.
 */
using UnityEngine;

namespace Quacker
{
    [CreateAssetMenu(fileName = "PostData", menuName = "Quacker/Post Data")]
    public class PostData : ScriptableObject
    {
        public string userKey;
        public Sprite avatar;
        public string bodyKey;
        public Sprite image;
        public int popularity;
        public int toxicity;
        public bool isFakeNew;
    }
}
