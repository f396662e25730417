using UnityEngine;

namespace Quacker
{
    /// <summary>
    /// Owns the player's three stats and sends each change to its display and point animation. The
    /// stats are built in Awake, so other components can read them in Start, when the displays are
    /// also initialized. ChangeStats applies each nonzero amount and any strike;
    /// SomeStatReachedMinValue reports whether any stat has latched its losing end.
    /// </summary>
    public class StatsController : MonoBehaviour
    {
        [HideInInspector] public Stat popularity;
        [HideInInspector] public Stat strikes;
        [HideInInspector] public Stat toxicity;
        [SerializeField] private PopularityDisplay dispPopularity;
        [SerializeField] private ToxicityDisplay dispToxicity;
        [SerializeField] private IntegrityDisplay dispStrikes;

        public StatPointAnimationManager statPointPopularity;
        public StatPointAnimationManager statPointIntegrity;
        public StatPointAnimationManager statPointToxicity;

        private void Awake()
        {
            // Popularity runs from 0 to int.MaxValue, starts at 5 and latches at 0; strikes (0 to
            // 3) and toxicity (0 to 10) are inversed, so they latch on reaching 3 and 10.
            popularity = new Stat(0, int.MaxValue, 5, false, false);
            strikes = new Stat(0, 3, 0,true, false);
            toxicity = new Stat(0, 10, 0, true, false);
        }
        private void Start()
        {
            dispPopularity.InitializeDisplay(popularity.value);
            dispToxicity.InitializeDisplay(toxicity);
            dispStrikes.InitializeDisplay(strikes);
        }

        public void ChangeStats(int popularityAmount, int toxicityAmount, bool getStrike)
        {
            if (popularityAmount != 0)
            {
                popularity.AddAmount(popularityAmount);
                dispPopularity.ChangeFollowers(popularity.value);
                statPointPopularity.TriggerAnimation(popularityAmount,true);
            }
            if(toxicityAmount != 0)
            {
                toxicity.AddAmount(toxicityAmount);
                dispToxicity.ChangeAvatar(toxicity);
                // The amount is negated, so a toxicity rise of 2 shows "--" in the negative
                // material.
                statPointToxicity.TriggerAnimation(-toxicityAmount, true);
            }
            if (getStrike)
            {
                // A strike always adds exactly 1 and plays no point animation.
                strikes.AddAmount(1);
                dispStrikes.ChangeIntegrity(strikes);
            }
        }

        /// <summary>
        /// Stat never clears its flag, so once this returns true it keeps doing so.
        /// </summary>
        public bool SomeStatReachedMinValue()
        {
            if (popularity.HasReachedMinValue())
                return true;
            if (strikes.HasReachedMinValue())
                return true;
            if (toxicity.HasReachedMinValue())
                return true;

            return false;
        }
    }
}
