using UnityEngine;

public class ButtonBackMobilePromo : MonoBehaviour
{
    [SerializeField]
    private RectTransform buttonRT;

    [SerializeField]
    private RectTransform parentRT;

    private void OnEnable()
    {
        float num = (float)Screen.width / (float)Screen.height;
        float num2 = 1f;
        if ((double)num >= 1.7)
        {
            num2 = 1.7f / num;
        }
        parentRT.localScale = new Vector3(num2, num2, 1f);
        buttonRT.transform.parent = H_UI_Resizer.singletone.transform;
        buttonRT.localScale = new Vector3(1f, 1f, 1f);
        buttonRT.anchoredPosition = new Vector2(buttonRT.rect.width / 2f, (0f - buttonRT.rect.height) / 2f);
    }
}
