/*
 * Collects an email address from a text field and reports it as the analytics custom event
 * "emails", together with the device ID and game version. OnEndEdit stores the typed text, and
 * ReactivateButton enables the send button whenever the field is non-empty. SendEmail reports once
 * and then disables the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyAnalytics;

public class EmailSender : MonoBehaviour
{
    [SerializeField] private Button button;
    Dictionary<string, object> emailParam;
    string email;

    [SerializeField] bool playSound = true;
    [SerializeField] private Animator feedbackTextAnimator;

    void Start() {
        emailParam = new Dictionary<string, object>
        {
            { "email", "" },
            { "PlayerID", AppManager.Instance.deviceID },
            { "version_juego", Application.version },
        };
        button.interactable = false;  // No email written, no button interactable
    }

    public void OnEndEdit(string textValue) {
        email = textValue;
    }

    public void SendEmail() {
        if (email != "") {
            emailParam["email"] = email;
            InitializeAnalyticsBeta.ReportCustomEvent("emails", emailParam);    // MyDataAnalytics
            // The button stays off until ReactivateButton sees non-empty text again, so the same
            // entry is not reported twice by repeated clicks.
            button.interactable = false;                                        // Deactivate button
            feedbackTextAnimator.SetTrigger("showWarning");                     // Show Text
            if (playSound) AudioManager.Instance.PlaySoundAdditive("fx1star");  // Play Sound
        }
    }

    public void ReactivateButton (string textValue) {
        button.interactable = (textValue != "");
    }
}
