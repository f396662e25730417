/*
 * Moves a fill image toward a target: it rises at fillSpeed per second and drops to a lower target
 * at once. For example, a fill of 0.2 with a target of 0.9, speed 1 and a 0.1 s frame gives 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBarDisplay : MonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private float fillSpeed = 1f;    // fill per second
    private float target;

    private void Update()
    {
        fillImage.fillAmount = Mathf.Min(target, fillImage.fillAmount + fillSpeed * Time.deltaTime);
    }

    public void ResetLoadingBar()
    {
        target = 0f;
        fillImage.fillAmount = 0f;
    }

    public void SetTarget(float newTarget)
    {
        target = Mathf.Clamp01(newTarget);
    }
}
