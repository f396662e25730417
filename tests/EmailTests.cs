/*
 * Builds an email panel in the main menu and checks that its send button stays disabled until an
 * address has been entered. One click then records a single "emails" analytics event holding the
 * address, disables the button again, triggers the feedback warning and plays one star sound.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EmailTests
{
    [Fact]
    public void SendIsEnabledByAnAddressAndReportsItOnce()
    {
        EmailSender sender = null;
        Button send = null;
        Animator feedback = null;
        Game.Play(SceneIndexes.MAIN_MENU, () =>
        {
            var go = new GameObject("Email");
            send = Game.Child(go.transform, "Send", typeof(Button)).GetComponent<Button>();
            feedback = Game.Child(go.transform, "Feedback", typeof(Animator)).GetComponent<Animator>();
            sender = go.AddComponent<EmailSender>();
            Host.Set(sender, "button", send);
            Host.Set(sender, "feedbackTextAnimator", feedback);
            // SendEmail is added as a persistent listener, so send.Click reaches it through the
            // button's onClick.
            send.onClick.AddPersistentListener(sender, "SendEmail");
        });
        Host.Step();
        Assert.False(send.interactable);
        // An empty string leaves the button disabled.
        sender.ReactivateButton("");
        Assert.False(send.interactable);

        sender.ReactivateButton("player@example.org");
        // Both ReactivateButton and OnEndEdit receive the address before the button is expected to
        // be interactable.
        sender.OnEndEdit("player@example.org");
        Assert.True(send.interactable);
        send.Click();

        var email = Assert.Single(Game.Events("emails")).parameters;
        Assert.Equal("player@example.org", email["email"]);
        Assert.False(send.interactable);
        Assert.Equal("showWarning", feedback.LastTrigger);
        Assert.Single(AudioManager.Instance.GetSound("fx1star").source.OneShots);
    }
}
