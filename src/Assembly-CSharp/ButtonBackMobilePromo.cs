/*
 * On each enable, shrinks the parent panel on wide screens and moves the back button under the
 * H_UI_Resizer root so the button keeps its full size.
 */
using UnityEngine;

public class ButtonBackMobilePromo : MonoBehaviour
{
    [SerializeField]
    private RectTransform buttonRT;

    [SerializeField]
    private RectTransform parentRT;

    private void OnEnable()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        float scale = 1f;
        // At an aspect of 1.7 or wider the scale is 1.7 / aspect, so 2.0 gives 0.85; narrower
        // screens keep a scale of 1.
        if ((double)aspectRatio >= 1.7)
        {
            scale = 1.7f / aspectRatio;
        }
        parentRT.localScale = new Vector3(scale, scale, 1f);
        buttonRT.transform.parent = H_UI_Resizer.singletone.transform;
        buttonRT.localScale = new Vector3(1f, 1f, 1f);
        // Offsets the button half its width right and half its height down from its anchor.
        buttonRT.anchoredPosition = new Vector2(buttonRT.rect.width / 2f, (0f - buttonRT.rect.height) / 2f);
    }
}
