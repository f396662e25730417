/*
 * Shows localized loading-screen tips in a shuffled order and swaps them with a fade every
 * tipDuration seconds. The tips list holds language keys. tipIndexes is a shuffled permutation of
 * their positions, and currentTipIndex walks through it. SceneLoader calls StartLoadingScreen to
 * activate the object and StopLoadingScreen when done. The tipIndexesCreated flag lets either that
 * call or Start build the order, but only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class LoadingScreenTipManager : MonoBehaviour
{
    public List<string> tips = new List<string>();
    private List<int> tipIndexes = new List<int>();

    public TMP_Text tipText;
    private int currentTipIndex;
    private bool tipIndexesCreated = false;

    public float tipDuration;
    private float tipTimer;

    private void Start() 
    {
        if (!tipIndexesCreated)
        {
            GenerateAndRandomizeTipIndexes();
            NextTip();
        }
    }

    private void GenerateAndRandomizeTipIndexes()
    {
        for (int i = 0; i < tips.Count; i++)
        {
            tipIndexes.Add(i);
        }
        tipIndexes = Utilities.Shuffle(tipIndexes);
        currentTipIndex = -1;
        tipIndexesCreated = true;
    }

    private void Update() 
    {
        // The timer restarts as soon as the fade coroutine starts, so the fade's own time counts
        // toward the next interval.
        if (tipTimer > tipDuration)
        {
            StartCoroutine(NextTipAnimated());
            tipTimer = 0;
        }

        tipTimer += Time.deltaTime;
    }

    private void SetTip(int index)
    {
        tipText.text = LangResolver.Instance.RetrieveTextValue(tips[index]);
    }

    private void NextTip()
    {
        currentTipIndex++;
        // Wraps to the start of the same shuffled order; an empty tips list leaves no entry to
        // read.
        if (currentTipIndex >= tips.Count)
        {
            currentTipIndex = 0;
        }
        SetTip(tipIndexes[currentTipIndex]);
    }

    private IEnumerator NextTipAnimated()
    {
        float fadeDuration = 0.45f;

        float fadeTimer = 0;
        while (fadeTimer < fadeDuration)
        {
            tipText.alpha = Utilities.Remap(fadeTimer, 0, fadeDuration, 1, 0);
            fadeTimer += Time.deltaTime;
            yield return null;
        }

        tipText.alpha = 0;

        NextTip();
        yield return new WaitForSeconds(0.6f);

        fadeTimer = 0;
        while (fadeTimer < fadeDuration)
        {
            tipText.alpha = Utilities.Remap(fadeTimer, 0, fadeDuration, 0, 1);
            fadeTimer += Time.deltaTime;
            yield return null;
        }

        tipText.alpha = 1;
    }

    private void InitializeTipState()
    {
        if (!tipIndexesCreated)
        {
            GenerateAndRandomizeTipIndexes();
        }
        // Resets alpha because a fade cut short by StopLoadingScreen can leave the text partly
        // transparent.
        tipText.alpha = 1;
        NextTip();
        tipTimer = 0;
    }

    public void StartLoadingScreen()
    {
        InitializeTipState();
        gameObject.SetActive(true);
    }

    public void StopLoadingScreen()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

}
