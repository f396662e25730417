/*
 * Debug readout that writes the current popularity, toxicity and strike values into three labels
 * every frame while the app is in Gameplay. The values come from the StatsController on the
 * GameController object.
 */
using UnityEngine;
using TMPro;

namespace Quacker
{
    public class StatsBarDisplay : MonoBehaviour
    {
        private StatsController stats;

        public TMP_Text t1, t2, t3;
        private void Awake()
        {
            stats = GameObject.FindWithTag("GameController").GetComponent<StatsController>();
        }

        private void Update()
        {
            if (AppManager.Instance.state == AppManager.AppState.Gameplay)
            {
                UpdateDebugStats();
            }
        }

        public void UpdateDebugStats()
        {
            t1.text = "My popularity: " + stats.popularity.value;
            t2.text = "My toxicity: " + stats.toxicity.value;
            t3.text = "My strikes: " + stats.strikes.value;
        }
    }
}
