/*
 * Drives a looping pulse on a UI image. While the image is shown, a coroutine shrinks the rect
 * from startScale to endScale and fades alpha from startAlpha to endAlpha, then snaps both back
 * and repeats. Show(true) starts the loop only if the image is active and enabled. Show(false) or
 * disabling the object stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LandPistolGreen : MonoBehaviour
{
    [SerializeField] Image roundGreenImage;
    [SerializeField] RectTransform rectTransform;
    bool scaleAnimation;

    [SerializeField] float startScale = 1f;
    [SerializeField] float endScale = 0.88f;
    [SerializeField] float scaleStep = 0.01f;
    [SerializeField] float startAlpha = 0.8f;
    [SerializeField] float endAlpha = 0.2f;

    float currentScale;
    float currentAlpha;
    float alphaStep;

    public void Show(bool show)
    {
        roundGreenImage.enabled = show;
        scaleAnimation = show;
        if (show)
        {
            if (roundGreenImage.isActiveAndEnabled)
            {
                currentScale = startScale;
                currentAlpha = startAlpha;
                // Spreads the alpha drop over the same number of steps the scale needs. With the
                // defaults this is (0.8 - 0.2) / ((1 - 0.88) / 0.01) = 0.6 / 12 = 0.05 per step.
                alphaStep = (startAlpha - endAlpha) / ((startScale - endScale) / scaleStep);
                StartCoroutine(GreenCircleAnimation());
            }
        }
        else
        {
            StopAllCoroutines();
        }
    }

    IEnumerator GreenCircleAnimation()
    {
        while (scaleAnimation)
        {
            yield return null;
            rectTransform.localScale = new Vector3(currentScale, currentScale, 1f);
            Color currentColor = roundGreenImage.color;
            currentColor.a = currentAlpha;
            roundGreenImage.color = currentColor;

            // Both steps are scaled by deltaTime * 10. At the defaults the scale falls about 0.1
            // per second, so one cycle lasts roughly 1.2 seconds.
            currentScale -= scaleStep * Time.deltaTime * 10f;
            currentAlpha -= alphaStep * Time.deltaTime * 10f;

            if (currentScale < endScale)
            {
                currentScale = startScale;
                currentAlpha = startAlpha;
            }
        }
    }

    private void OnDisable() => StopAllCoroutines();
}
