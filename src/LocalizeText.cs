/*
 * Sets a TMP text from its key at Start and on each language change and falls back to the previous
 * text when the lookup is empty. It then fires OnLocalized.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class LocalizeText : MonoBehaviour
{
    public string key;
    private TMP_Text text;
    /// <summary>
    /// Invoked after every runtime localization, including fallbacks, but not by
    /// SetTextLocalizedFromEditor.
    /// </summary>
    [SerializeField] private UnityEvent OnLocalized;

    private void Awake()
    {
        text = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        // text is already fetched in Awake, so the warning can read it.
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
            text = GetComponent<TMP_Text>();
        }
        string currentText = text.text;
        text.text = LangResolver.Instance.RetrieveTextValue(key, text);
        if (text.text == "")
        {
            text.text = currentText;
        }
        OnLocalized.Invoke();
    }

    public void SetTextLocalizedFromEditor(LangResolver langResolver)
    {
        if (text == null)
        {
            text = GetComponent<TMP_Text>();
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
