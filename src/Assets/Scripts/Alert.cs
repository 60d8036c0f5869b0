/*
 * Holds an alert badge's text and red flag and copies each change to the label or background when
 * they are assigned. The values are kept even if those references are missing. RedMarkerMobile
 * makes the badge red with the text "!".
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour
{
    public UnityEngine.UI.Text Label;
    public Image Background;
    public Color NormalColor = Color.white;
    public Color RedColor = Color.red;

    private string text = "";
    private bool redState;

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (Label != null)
                Label.text = value;
        }
    }

    public bool RedState
    {
        get { return redState; }
        set
        {
            redState = value;
            if (Background != null)
                Background.color = value ? RedColor : NormalColor;
        }
    }

    public void RedMarkerMobile()
    {
        RedState = true;
        Text = "!";
    }
}
