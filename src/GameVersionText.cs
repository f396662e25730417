/*
 * Sets a TMP text to the localized string for the LocalizeText key, followed directly by
 * Application.version with no separator added.
 */
using UnityEngine;
using TMPro;

public class GameVersionText : MonoBehaviour
{
    [SerializeField] TMP_Text textObject;
    [SerializeField] LocalizeText localizeTextScript;

    public void LocalizeGameVersionText() {
        textObject.text = LangResolver.Instance.RetrieveTextValue(localizeTextScript.key, gameObject) + Application.version;
        Debug.Log("version text set to " + textObject.text);
        Debug.Log("AppVersion: " + Application.version);
    }

}
