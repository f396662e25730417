/*
 * Replaces a legacy UI Text's content with the localized value for key at Start and on every
 * language change. When the lookup comes back empty, the existing text is kept.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeSimpleText : MonoBehaviour
{
    public string key;
    private Text text;

    private void Start()
    {
        text = GetComponent<Text>();
        if (key == "")
        {
            Debug.LogWarning($"Key property in LocalizeText component should not be empty. Text: '{text.text}'");
        }
        SetTextLocalized();
        LangResolver.OnLanguageChanged += SetTextLocalized;
    }

    public void SetTextLocalized()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        string currentText = text.text;
        text.text = LangResolver.Instance.RetrieveTextValue(key, text);
        // An empty result, from a missing key or an empty translation, restores the text from
        // before the lookup, so the authored text works as the fallback.
        if (text.text == "")
        {
            text.text = currentText;
        }
    }

    public void SetTextLocalizedFromEditor(LangResolver langResolver)
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        string currentText = text.text;
        text.text = langResolver.RetrieveTextValue(key, text);
        if (text.text == "")
        {
            text.text = currentText;
        }
    }

    private void OnDestroy()
    {
        LangResolver.OnLanguageChanged -= SetTextLocalized;
    }
}
