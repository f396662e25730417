/*
 * Drives an update/conditions pop-up through the "PopUp in" and "PopUp out" Animator triggers.
 * Opening disables Continue, and AcceptConditions copies its bool into the button's interactable
 * state. Closing plays the out animation, asks FakeNewsGameplayManager for the next post, disables
 * Continue again and shows the EULA button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quacker
{
    public class UpdateMessage : MonoBehaviour
    {
        [SerializeField] private Button continueBtn;
        [SerializeField] private FakeNewsGameplayManager fakeNewsManager;
        Animator animator;

        [SerializeField] private GameObject eulaButton;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Start()
        {

        }

        public void AcceptConditions(bool clicked)
        {
            continueBtn.interactable = clicked;
        }
        public void CloseUpdatePopUp()
        {
            animator.SetTrigger("PopUp out");
            fakeNewsManager.CreateNextPost();
            continueBtn.interactable = false;
            eulaButton.SetActive(true);
        }
        public void OpenUpdatePopUp()
        {
            continueBtn.interactable = false;
            animator.SetTrigger("PopUp in");
                
        }
    }
}
