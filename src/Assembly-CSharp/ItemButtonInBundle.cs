/*
 * Icon button inside a bundle card that opens the item's equipment view when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonInBundle : MonoBehaviour
{
    public Image itemIcon;

    public Button itemButton;

    public GameObject itemAmountBG;

    public Text itemAmountText;

    public string id;

    public void OnItemButtonClick()
    {
        // Matches the first item whose _ID equals id. An unknown or unset id opens nothing, but
        // the click is still logged.
        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == id);
        if (tovar != null)
        {
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, 1);
        }
        Log.OutDebug(Log.Lvl.StarterPack, "OnItemButtonClick");
    }
}
