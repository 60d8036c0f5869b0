/*
 * Shows icons for the goods of the town command that a town event is currently executing, and
 * hides the panel when its background is clicked. UpdateItems takes the command at the event's
 * execution index, clears the old icons and creates one prefab per item that passes the filter.
 * Fraction items are left out when the saved profile already holds one with the same universal
 * index. Awake stores the instance in the static singletone field and starts it hidden.
 */
using UnityEngine.UI;
using UnityEngine;
using AWESOME_COMMANDS;
public class TownInfoItems : MonoBehaviour {
    public static TownInfoItems singletone;

    [SerializeField] private GameObject itemPrefab;
    [SerializeField] private Transform itemsParent;
    [SerializeField] private Text caption;
    public void SetCaption(string _caption)
    {
        this.caption.text = _caption;
    }
    public void UpdateItems(NewEvent townEvent) {
        if (townEvent == null) return;
        // The command is picked by the index from EXE.Get(). Anything other than a Town command
        // returns early and leaves the existing icons as they are.
        CMD enviCmd = townEvent.SCR[townEvent.EXE.Get()];
        if (enviCmd == null || enviCmd.type != CommandTypes.Town) return;

        // Old icons are removed first so that repeated calls don't stack icons from earlier
        // updates.
        foreach (Transform item in itemsParent)
            Destroy(item.gameObject);

        foreach (Tovar item in enviCmd.param_tovar) {
            bool isFraction = item._Type == AWE_global.SlotType.Fraction;
            // The items kept are those flagged IsTownAll, plus every Fraction item.
            if (!item.IsTownAll && !isFraction)
                continue;
            if (isFraction && FractionBuyed(item))
                continue;

            GameObject go = Instantiate(itemPrefab);
            go.transform.parent = itemsParent;
            ConfigPanel.SetIconTovar(item, go.transform.GetChild(0).GetComponent<Image>(), true);
        }
    }
    public void BgOnPointerClick() {
            singletone.gameObject.SetActive(false);
    }

    void Awake() {
        singletone = this;
        singletone.gameObject.SetActive(false);
    }
    bool FractionBuyed(Tovar tovar) {
        for (int j = 0; j<SavesManager.Profile.itemCount.Length; j++) {
            int ItmProd = SavesManager.Profile.itemProduct[j].Get();
            if(ItmProd >= 0) {
                Tovar tov = ConfigPanel.Singleton.TowarListLoad.Tovars[ItmProd];
                if( tov._Type == AWE_global.SlotType.Fraction ){
                    TovarData newTovarData = new TovarData(tov, j);//slot_index
                    int ItmCount = (int)SavesManager.Profile.itemCount[j];
                    int ItmWhere = (int)SavesManager.Profile.itemWhere[j];

                    // A profile slot matches only when its count is at least 1, its itemWhere
                    // value is 0 and its universal index matches.
                    if (ItmCount >= 1 && ItmWhere == 0 && tov._UnvrsalSysIndex == tovar._UnvrsalSysIndex) return true;
                }
            }
        }
        return false;
    }
}
