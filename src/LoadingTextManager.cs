/*
 * Writes the localized text for loadingKey or readyKey into loadingText, looking the key up
 * through LangResolver at the moment of the call.
 */
using UnityEngine;
using TMPro;

public class LoadingTextManager : MonoBehaviour
{
    [SerializeField] private TMP_Text loadingText;
    [SerializeField] private string loadingKey;
    [SerializeField] private string readyKey;

    public void SetLoadingText()
    {
        loadingText.text = LangResolver.Instance.RetrieveTextValue(loadingKey, loadingText);
    }

    public void SetReadyText()
    {
        loadingText.text = LangResolver.Instance.RetrieveTextValue(readyKey, loadingText);
    }
}
