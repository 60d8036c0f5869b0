/*
 * Plain component holding an item, its slot type and an amount Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Equip_Item : MonoBehaviour
{
    public Tovar CurrentTovar;
    public AWE_global.SlotType ItemType;
    public Text CurrentTowarAmount;
    public bool firsttouch;
}
