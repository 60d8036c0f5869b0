/*
 * Shows a group of UI images, a text and a shadow sprite fully each time the object is enabled,
 * then fades them out together and disables both objects. The original colours are captured on the
 * first enable and restored on every later enable.
 */
using UnityEngine;

public class AutoHideQwestList : MonoBehaviour
{
    public UnityEngine.UI.Image[] hide;
    public Color[] StartColor;
    public UnityEngine.UI.Text Texter;
    public Color TexterStartColor;
    public SpriteRenderer Shadowr;

    bool NoStartColor = true;
    float AlphaSetter = 3.7f;

    private void OnEnable()
    {
        if (NoStartColor)
        {
            NoStartColor = false;

            for (int i = 0; i < hide.Length; i++)
            {
                // StartColor must be at least as long as hide.
                StartColor[i] = hide[i].color;
            }

            TexterStartColor = Texter.color;
        }

        for (int i = 0; i < hide.Length; i++)
        {
            hide[i].color = StartColor[i];
        }

        Texter.color = TexterStartColor;
        // At 2 units per second the elements stay fully visible for 1.75 s, fade over the last 0.5
        // s and hide at 2.25 s.
        AlphaSetter = 4.5f;
        Shadowr.color = new Color(0, 0, 0, 0.42f);
    }

    void Update ()
    {
        AlphaSetter -= Time.deltaTime * 2;

        if (AlphaSetter < 0)
        {
            AlphaSetter = 0;
        }

        if (AlphaSetter < 1.0f)
        {
            for (int i = 0; i < hide.Length; i++)
            {
                Color color = StartColor[i];
                color.a *= AlphaSetter;
                hide[i].color = color;
            }

            Color colorT = TexterStartColor;
            colorT.a *= AlphaSetter;
            Texter.color = colorT;
            Shadowr.color = new Color(0, 0, 0, AlphaSetter*0.42f);
        }

        if (AlphaSetter == 0)
        {
            Shadowr.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

    }
}
