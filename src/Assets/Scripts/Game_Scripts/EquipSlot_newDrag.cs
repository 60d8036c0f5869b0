/*
 * Tracks which equipment slot a dragged object is over, using 2D collisions with slot images, and
 * on drag end reports whether that slot and both its upgrade sub-slots are empty.
 * OnCollisionStay2D records a slot only when its image's red channel equals 0.098, the red of the
 * highlight that UI_Equip.SelectCategory gives to slots accepting the current category.
 * OnCollisionExit2D clears the record.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EquipSlot_newDrag : MonoBehaviour
{
    private bool apply;
    private EquipSlot_new selectedSlot;
    private EquipSlot_new firstUpgradeSubSlot;
    private EquipSlot_new secondUpgradeSubSlot;

    private bool otherSlot;

    public bool Apply { get => apply; }
    public EquipSlot_new SelectedSlot { get => selectedSlot; }

    public bool OtherSlot
    {
        get { return otherSlot; }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (selectedSlot != null)
        {
            if (apply)
            {
                // OtherSlot becomes true only when the slot and both sub-slots hold no DragObject;
                // with no selected slot or Apply false it keeps its previous value.
                if (selectedSlot.DragObject == null && firstUpgradeSubSlot.DragObject == null && secondUpgradeSubSlot.DragObject == null)
                {
                    otherSlot = true;
                }
                else
                {
                    otherSlot = false;
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<UnityEngine.UI.Image>().color.r == 0.098f)
        {
            apply = true;
            selectedSlot = collision.gameObject.GetComponent<EquipSlot_new>();
            if (selectedSlot != null)
            {
                firstUpgradeSubSlot = selectedSlot.FirstUpgradeSubSlot;
                secondUpgradeSubSlot = selectedSlot.SecondUpgradeSubSlot;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<UnityEngine.UI.Image>().color.r == 0.098f)
        {
            apply = false;
        }
        // These references are cleared for any exiting collider, highlighted or not.
        selectedSlot = null;
        firstUpgradeSubSlot = null;
        secondUpgradeSubSlot = null;
    }

}
