/*
 * Forces the layout of content's RectTransform to rebuild at once, so size changes apply without
 * waiting for the next layout pass.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RebuildLayoutForScrollViewTextFitter : MonoBehaviour
{
    [SerializeField] private GameObject content;
    [SerializeField] private GameObject text;

    public void Rebuild()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());   
    }
}
