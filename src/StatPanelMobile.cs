/*
 * Shows one stat row: Set writes an already prepared title and value into its two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPanelMobile : BaseMonoBehaviour
{
    [SerializeField] private Text titleText = null;
    [SerializeField] private Text valueText = null;

    public void Set(string title, string value)
    {
        titleText.text = title;
        valueText.text = value;
    }
}
