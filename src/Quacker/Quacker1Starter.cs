using UnityEngine;

namespace Quacker
{
    public class Quacker1Starter : MonoBehaviour
    {
        //STARTS THE GAME OF QUACKER1 WITHOUT STATION INPUT
        [SerializeField] private FakeNewsGameplayManager manager;

        /// <summary>
        /// Starts the round on scene start. manager must be assigned in the inspector.
        /// </summary>
        private void Start()
        {
            manager.FakeNewsStart();
        }
    }
}
