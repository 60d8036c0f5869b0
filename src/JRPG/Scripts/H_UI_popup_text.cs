/*
 * Floating text that rises and fades, then destroys itself, so each instance serves one Show call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class H_UI_popup_text : RectTransformMonoBehaviour
{
    private Text textControl;

    private const float DefaultDuration = 2f;
    private const float DefaultSpeed    = 100f;

    protected override void Awake()
    {
        base.Awake();

        textControl = GetComponent<Text>();
    }

    public void Show(string text, Color textColor, Transform parent, Vector3 localPosition)
    {
        StartCoroutine(MovingCoroutine(text, textColor, DefaultDuration, DefaultSpeed, parent, localPosition));
    }

    /// <summary>
    /// Moves the text up by speed units per second in scaled time and fades alpha from its start
    /// value to 0 over duration. With the defaults, after 1 second it has risen about 100 units at
    /// half its starting alpha, and after 2 seconds the GameObject is destroyed. With a time scale
    /// of 0 it stays in place until time resumes.
    /// </summary>
    private IEnumerator MovingCoroutine(string text, Color textColor, float duration, float speed, Transform parent, Vector3 localPosition)
    {
        RectTransform.SetParent(parent, false);
        RectTransform.localPosition = localPosition;
        textControl.text = text;
        textControl.color = textColor;

        float time = 0f;
        while (time < duration)
        {
            var newzPosition = RectTransform.anchoredPosition;
            newzPosition.y += speed * Time.deltaTime;
            RectTransform.anchoredPosition = newzPosition;

            textControl.color = new Color(textColor.r, textColor.g, textColor.b, Mathf.Lerp(textColor.a, 0f, time / duration));

            time += Time.deltaTime;
            yield return null;
        }

        Destroy(this.gameObject);
    }
}
