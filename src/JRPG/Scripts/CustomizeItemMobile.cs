/*
 * Item slot in the customization list. Setting State shows the lock image only when the slot is
 * Locked. A slot can be dragged only when it is unlocked and holds TovarData. Every toggle change
 * is broadcast, with the slot, through the static OnToggleValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeItemMobile : MonoBehaviour
{
    public enum States
    {
        Equipped,
        CanEquip,
        Locked
    }

    /// <summary>
    /// The empty delegate lets the event be raised even with no subscribers.
    /// </summary>
    public static event Action<CustomizeItemMobile, bool> OnToggleValueChanged = delegate { };

    public Image IconImage;
    public Image LockImage;
    public Toggle Toggle;
    public Transform SelectionPlace;

    private States state = States.CanEquip;

    public TovarData TovarData { get; set; }

    public States State
    {
        get { return state; }
        set
        {
            state = value;
            if (LockImage != null)
                LockImage.gameObject.SetActive(value == States.Locked);
        }
    }

    public bool CanDragging
    {
        get { return state != States.Locked && TovarData != null; }
    }

    void Awake()
    {
        if (Toggle != null)
            Toggle.onValueChanged.AddListener(isOn => OnToggleValueChanged(this, isOn));
    }
}
