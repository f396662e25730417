/*
 * Sets a notification label whenever a post action is performed, by listening to the static
 * ActionsController.OnActionPerformed event. LIKE and DISLIKE load the same localized key and
 * REPORT loads another, each through LangResolver with the label passed along. The handler is
 * removed on destroy so the static event stops calling this object.
 */
using TMPro;
using UnityEngine;

namespace Quacker
{
    public class PushNotification : MonoBehaviour
    {
        [SerializeField] private TMP_Text notificationText;

        private void Awake()
        {
            ActionsController.OnActionPerformed += SetTextByActionPerformed;
        }

        private void SetTextByActionPerformed(PostButton.ActionButtonType actionType)
        {
            switch (actionType)
            {
                case PostButton.ActionButtonType.LIKE:
                    notificationText.text = LangResolver.Instance.RetrieveTextValue("mj_quacker1_fakenew_aviso_despiste", notificationText);

                    break;
                case PostButton.ActionButtonType.DISLIKE:
                    notificationText.text = LangResolver.Instance.RetrieveTextValue("mj_quacker1_fakenew_aviso_despiste", notificationText);
                    break;
                case PostButton.ActionButtonType.REPORT:
                    notificationText.text = LangResolver.Instance.RetrieveTextValue("mj_quacker1_fakenew_aviso_fallar", notificationText);
                    break;
                default:
                    break;
            }
        }

        private void OnDestroy()
        {
            ActionsController.OnActionPerformed -= SetTextByActionPerformed;
        }
    }
}
