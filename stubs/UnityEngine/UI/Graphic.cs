// Stand-in for Unity's UI graphics (Graphic, Text, Image): components holding what they show, no rendering.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
