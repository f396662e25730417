/*
 * Shows or hides the conditions panel and mirrors that state in the public isConditionsPanelOpen,
 * which other scripts can read while the panel reference stays private.
 */
using UnityEngine;

namespace Quacker
{
    public class ConditionsButton : MonoBehaviour
    {
        [SerializeField] private GameObject conditionsPanel;
        [HideInInspector] public bool isConditionsPanelOpen;

        public void OpenConditionsPanel()
        {
            conditionsPanel.SetActive(true);
            isConditionsPanelOpen = true;
        }

        public void CloseConditionsPanel()
        {
            conditionsPanel.SetActive(false);
            isConditionsPanelOpen = false;
        }
    }
}
