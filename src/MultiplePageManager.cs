/*
 * Shows the children of pages one at a time as 1-based pages, with previous and next buttons and
 * an "n/total" indicator. The page count is read once in Awake from the child count. Every
 * navigation call toggles all children so that only the current page is active.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MultiplePageManager : MonoBehaviour
{
    private int pageIndex = 1;

    [SerializeField] private GameObject prevBtn;
    [SerializeField] private GameObject nextBtn;
    [SerializeField] private TMP_Text pagesText;
    [SerializeField] private Transform pages;

    private int numberOfPages;

    private void Awake()
    {
        numberOfPages = pages.childCount;
        InitializePagesAndIndicator(1);
    }

    public void InitializePagesAndIndicator(int _pageIndex)
    {
        // A request that is too low or too high falls back to page 1 with a warning.
        if (_pageIndex < 1)
        {
            Debug.LogWarning("pageIndex should not be less than 1");
            pageIndex = 1;
        }
        else if (_pageIndex > numberOfPages)
        {
            Debug.LogWarning("pageIndex should not be bigger than the number of pages");
            pageIndex = 1;
        }
        else
        {
            pageIndex = _pageIndex;
        }
        prevBtn.SetActive(pageIndex > 1);
        nextBtn.SetActive(pageIndex < numberOfPages);
        SetPagesTextIndicator();

        for (int i = 0; i < numberOfPages; i++)
        {
            // Child i is page i+1: with 3 pages and pageIndex 2, only child 1 stays active.
            pages.GetChild(i).gameObject.SetActive((i + 1) == pageIndex);
        }
    }

    private void SetPagesTextIndicator()
    {
        // A single page shows no indicator; with 3 pages, page 2 shows "2/3".
        if (numberOfPages > 1)
        {
            pagesText.text = pageIndex.ToString() + "/" + numberOfPages.ToString();
        }
        else
        {
            pagesText.text = "";
        }
    }

    public void NextPage()
    {
        if (pageIndex < numberOfPages)
        {
            pageIndex++;
            // After moving forward there is always a page behind, so prev is shown without a
            // check.
            prevBtn.SetActive(true);
            nextBtn.SetActive(pageIndex < numberOfPages);
            SetPagesTextIndicator();

            for (int i = 0; i < numberOfPages; i++)
            {
                pages.GetChild(i).gameObject.SetActive((i + 1) == pageIndex);
            }
        }
    }

    public void PrevPage()
    {
        if (pageIndex > 1)
        {
            pageIndex--;
            prevBtn.SetActive(pageIndex > 1);
            nextBtn.SetActive(true);
            SetPagesTextIndicator();

            for (int i = 0; i < numberOfPages; i++)
            {
                pages.GetChild(i).gameObject.SetActive((i + 1) == pageIndex);
            }
        }
    }

    private void OnEnable()
    {
        
    }
}
