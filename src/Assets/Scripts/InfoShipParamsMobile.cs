/*
 * Keeps an expanded flag and shows or hides ExpandedPanel to match whenever ChangeState is called.
 */
using UnityEngine;

public class InfoShipParamsMobile : MonoBehaviour
{
    public GameObject ExpandedPanel;

    public bool IsExpanded { get; private set; }

    public void ChangeState(bool expanded)
    {
        IsExpanded = expanded;
        if (ExpandedPanel != null)
            ExpandedPanel.SetActive(expanded);
    }
}
