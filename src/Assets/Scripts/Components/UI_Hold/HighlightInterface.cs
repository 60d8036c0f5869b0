/*
 * Places and animates a tutorial highlight. Set shows or hides it at a target transform and can
 * reset its size to 750. LateUpdate then follows the target each frame while shrinking the
 * highlight to a square of 100 times the scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HighlightInterface : MonoBehaviour
{
    [SerializeField]
    GameObject pcTutorialButtonHighlight;

    [SerializeField]
    GameObject mobileTutorialButtonHighlight;

    // каждый прохождение обновлять положение объекта параметра
    Transform new_position;

    /// <summary>
    /// Always returns the mobile highlight object.
    /// </summary>
    public GameObject ButtonHighlight => mobileTutorialButtonHighlight;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Shrinks 25 units per frame on both axes. From 750 at scale 1 it reaches 100 after 26 frames
    /// and is then held at 100, since each drop to 75 is reset.
    /// </summary>
    private void LateUpdate()
    {
        if (ButtonHighlight.activeSelf && new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;
        }

        RectTransform rect_transform = ButtonHighlight.GetComponent<RectTransform>();

        rect_transform.sizeDelta = rect_transform.sizeDelta - new Vector2(25, 25);

        if (rect_transform.sizeDelta.x < 100 * scale_param)
        {
            rect_transform.sizeDelta = new Vector2(100 * scale_param, 100 * scale_param);
        }
    }

    float scale_param = 1f;

    /// <summary>
    /// Установить подсветку в указанном месте с указанным скейлом.
    /// </summary>
    public void Set(bool active, Transform position = null, bool need_resize_effect = false, float scale_param_ = 1f)
    {
        gameObject.SetActive(active);
        ButtonHighlight.SetActive(active);

        // The scale is stored even when hiding, and LateUpdate uses it on later frames.
        scale_param = scale_param_;

        if (!active)
        {
            return;
        }

        new_position = position;

        if (new_position != null)
        {
            ButtonHighlight.transform.position = new_position.position;
        }

        if (need_resize_effect)
        {
            ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 750);
        }
    }
}
