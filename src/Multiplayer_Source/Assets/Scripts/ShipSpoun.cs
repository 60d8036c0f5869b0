/*
 * Holds a ship ID and the AlreadySpouned and Allay flags, with no behaviour of its own.
 */
using UnityEngine;

public class ShipSpoun : MonoBehaviour
{
    public string ShipID;
    public bool AlreadySpouned;
    public bool Allay;
}
