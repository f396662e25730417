/*
 * Shows one mark per strike: mark i is active while i is below the stat value. A value of 2 shows
 * the first two marks, and any value at or beyond the list length shows all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quacker
{
    public class IntegrityDisplay : MonoBehaviour
    {
        // Una marca por strike, en orden
        [SerializeField] private List<GameObject> strikeMarks = new List<GameObject>();

        public void InitializeDisplay(Stat stat)
        {
            ChangeIntegrity(stat);
        }

        public void ChangeIntegrity(Stat stat)
        {
            for (int i = 0; i < strikeMarks.Count; i++)
            {
                strikeMarks[i].SetActive(i < stat.value);
            }
        }
    }
}
