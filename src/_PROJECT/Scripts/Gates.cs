/*
 * Setting Opened shows the opened object and hides the closed one, or the reverse, skipping
 * whichever is unassigned; the getter only reads the stored flag.
 */
using UnityEngine;

public class Gates : MonoBehaviour
{
    public GameObject ClosedGate;
    public GameObject OpenedGate;

    private bool opened;

    public bool Opened
    {
        get { return opened; }
        set
        {
            opened = value;
            if (ClosedGate != null)
                ClosedGate.SetActive(!value);
            if (OpenedGate != null)
                OpenedGate.SetActive(value);
        }
    }
}
