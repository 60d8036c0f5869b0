/*
 * Each LateUpdate, shows Visual only while showing is allowed and the owner ship is not defeated.
 * Destroys its own object once an owner that was set is gone.
 */
using UnityEngine;

public class Telegraph : MonoBehaviour
{
    public GameObject Visual;

    private bool ownerWasSet;
    private bool allowShow = true;

    public Ship Owner { get; private set; }

    public void SetOwner(Ship ship)
    {
        Owner = ship;
        ownerWasSet = ship != null;
    }

    public void AllowShow(bool allow)
    {
        allowShow = allow;
        if (Visual != null)
            Visual.SetActive(allow);
    }

    void LateUpdate()
    {
        if (ownerWasSet && Owner == null)
        {
            Destroy(gameObject);
            return;
        }
        if (Visual != null && Owner != null)
            Visual.SetActive(allowShow && !Owner.DEFEATED);
    }
}
