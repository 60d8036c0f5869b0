/*
 * Drives a sliding pane of category buttons for the ship hold, the town storage and the town
 * market. Each category is shown only when it has something to offer, and the results are copied
 * into the UI_Hold flag arrays. Update turns a horizontal swipe into one of two static request
 * flags. Outside code can set these flags as well. The requests set a target offset of 0 for the
 * market or 428 for the storage, and the pane eases its anchored x position toward that target.
 */
using UnityEngine.UI;
using UnityEngine;
using AWESOME_COMMANDS;

public class Trum_managment_new : MonoBehaviour {
    /// <summary>
    /// The current and target horizontal offsets are static, so they keep their values across
    /// re-enables and instances.
    /// </summary>
    public static float OffsetX = 0;
    public static float TargOffsetX = 0;
    /// <summary>
    /// These are one-shot requests. Update reads each one, sets the target offset and clears the
    /// flag.
    /// </summary>
    public static bool SetTrumAndMarket = false;
    public static bool SetTrumAndStorage = false;

    public static Trum_managment_new singletone;
    public GameObject Storage, Market;
    public GameObject NoStoreText;
    public GameObject buttonAllToStorage, buttonAllToShip;
    public GameObject[] Trum_Categories;
    public GameObject[] Storage_Categories;
    public GameObject[] Market_Categories;

    public HelpContentData HelpData;
    /// <summary>
    /// Armed when a touch begins. Cleared on release, once a swipe is recognised, or while the
    /// progress slider is visible.
    /// </summary>
    private bool SlideDetection = false;
    public void RefreshTrum() {
        // Indices 0 to 7 are cast straight to SlotType, so each category array needs at least 8
        // entries.
        for (int i = 0; i < 8; i++) {
            // Starts from the profile's count for this type and subtracts one for each slot of
            // that type whose equipped item has a count of at least 1. For example, 3 owned and 2
            // equipped leaves 1, so the category is shown.
            int AvailableTowarsByType = SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i);
            for (int slot = 0; slot < SavesManager.Profile.allSlotsEqIndx.Length; slot++) {
                if (ConfigPanel.Singleton.AllSlots_New[slot].EquipType == (AWE_global.SlotType)i) {
                    int TowarIndex = SavesManager.Profile.allSlotsEqIndx[slot].Get();
                    if (TowarIndex >= 0) {
                        // The slot value indexes into itemProduct. A negative slot value or
                        // product index means there is nothing to subtract.
                        int ProductIndex = (int)SavesManager.Profile.itemProduct[TowarIndex];
                        if (ProductIndex >= 0 && SavesManager.Profile.GetTowarCountUNIVERSAL(ProductIndex) >= 1) AvailableTowarsByType--;
                    }
                }
            }
            Trum_Categories[i].SetActive(AvailableTowarsByType > 0);
            UI_Hold.categorysHoldEnabled[i] = AvailableTowarsByType > 0;
        }
    }
    public void RefreshStorage() {
        if (Events.Singletone != null && Events.InTown) {
            for (int i = 0; i < 8; i++) {
                // Uses the overload that counts goods stored at the current town's save index.
                Storage_Categories[i].SetActive(SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i, Events.InTown_SAVEINDEX) > 0);
                UI_Hold.categorysStorageEnabled[i] = Storage_Categories[i].GetActive();
            }
        }
    }
    public void RefreshMarket() {
        // Runs only when the town offers the market service.
        if (Events.Singletone != null && Events.InTown && Events.InTown_serv_market) {
            for (int i = 0; i < 8; i++) {
                bool HaveToTowar = false;
                for (int j = 0; j < Events.InTown_sale_list.Length; j++) {
                    // A category is shown if at least one item on sale has this type.
                    if ((int)Events.InTown_sale_list[j]._Type == i) {
                        HaveToTowar = true;
                        break;
                    }
                }
                Market_Categories[i].SetActive(HaveToTowar);
                UI_Hold.categorysMarketEnabled[i] = HaveToTowar;
            }

            //foods
            bool haveToFoods = false;
            // Category 10 groups Fraction, Flag, Herb and every type whose enum value lies between
            // Food and Weapon, inclusive.
            for (int j = 0; j < Events.InTown_sale_list.Length; j++) {
                if (Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Fraction ||
                    Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Flag ||
                    Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Herb ||
                    ((int)Events.InTown_sale_list[j]._Type >= (int)AWE_global.SlotType.Food && (int)Events.InTown_sale_list[j]._Type <= (int)AWE_global.SlotType.Weapon)
                    ) {
                    haveToFoods = true;
                    break;
                }
            }
            if (haveToFoods) {
                //перерасчет есть ли недоступные
                int NewHaveToFoods = 0;
                // Counts the matching offers and takes away those whose _SysIndex the player
                // already holds with a positive count. For example, 3 offers with 2 owned leave 1
                // and the category shows; with all 3 owned it is hidden.
                for (int j = 0; j < Events.InTown_sale_list.Length; j++) {
                    Tovar _towar = Events.InTown_sale_list[j];
                    if (Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Fraction ||
                        Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Flag ||
                        Events.InTown_sale_list[j]._Type == AWE_global.SlotType.Herb ||
                        ((int)Events.InTown_sale_list[j]._Type >= (int)AWE_global.SlotType.Food && (int)Events.InTown_sale_list[j]._Type <= (int)AWE_global.SlotType.Weapon)
                        ) {
                        NewHaveToFoods++;
                        for (int i = 0; i < SavesManager.Profile.itemProduct.Length; i++) {
                            if (SavesManager.Profile.itemCount[i] > 0 && (int)SavesManager.Profile.itemProduct[i] == _towar._SysIndex) {
                                NewHaveToFoods--;//у игрока есть этот айтем
                                break;
                            }
                        }
                    }
                }
                haveToFoods = NewHaveToFoods > 0;
            }
            Market_Categories[10].SetActive(haveToFoods);

            //Ships
            bool haveToShips = false;
            for (int j = 0; j < Events.InTown_sale_list.Length; j++) {
                if (Events.InTown_sale_list[j]._Type == AWE_global.SlotType.SHIP) {
                    haveToShips = true;
                    break;
                }
            }
            if (haveToShips) {
                //перерасчет есть ли недоступные
                haveToShips = false;
                // Runs the same owned-item check for ships, which go to category 8. The counter's
                // name is reused from the block above.
                int NewHaveToFoods = 0;
                for (int j = 0; j < Events.InTown_sale_list.Length; j++) {
                    Tovar _towar = Events.InTown_sale_list[j];
                    if (_towar._Type == AWE_global.SlotType.SHIP) {
                        NewHaveToFoods++;
                        for (int i = 0; i < SavesManager.Profile.itemProduct.Length; i++) {
                           
                            if (SavesManager.Profile.itemCount[i] > 0 && SavesManager.Profile.itemProduct[i].Get() == _towar._SysIndex) {
                                NewHaveToFoods--;//у игрока есть этот корабль
                                break;
                            }
                        }
                    }
                }
                haveToShips = NewHaveToFoods > 0;
            }

            Market_Categories[8].SetActive(haveToShips);
        }
    }
    void OnEnable() {
        // On the first enable only the static reference is set. The three refreshes run from the
        // second enable onward.
        if (singletone == null) singletone = this;
        else {
            RefreshTrum();
            RefreshStorage();
            RefreshMarket();
        }

        // Every category button is made clickable again on each enable.
        for (int i = 0; i < Trum_Categories.Length; i++) {
            Trum_Categories[i].GetComponent<Image>().raycastTarget = true;
        }

        for (int i = 0; i < Storage_Categories.Length; i++)
        {
            Storage_Categories[i].GetComponent<Image>().raycastTarget = true;
        }
        for (int i = 0; i < Market_Categories.Length; i++)
        {
            Market_Categories[i].GetComponent<Image>().raycastTarget = true;
        }
    }
    void Update() {
        if (Events.Singletone != null && Events.InTown) {
            if (H_input.Down[0]) {
                // A touch arms swipe detection when the slot offer panel is hidden, or when the
                // touch's y coordinate is above 0.075.
                if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf || H_input.coord[0].y > 0.075f) SlideDetection = true;
            }
            if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.gameObject.activeInHierarchy) SlideDetection = false;
            if (SlideDetection) {
                if (H_input.Up[0]) SlideDetection = false;
                else {
                    // A delta.x of 0.06 requests the market (offset 0) and -0.06 requests the
                    // storage (offset 428). Clearing SlideDetection allows only one switch per
                    // touch.
                    if (H_input.delta[0].x > 0.05f) { SetTrumAndMarket = true; SetTrumAndStorage = false; SlideDetection = false; }
                    if (H_input.delta[0].x < -0.05f) { SetTrumAndMarket = false; SetTrumAndStorage = true; SlideDetection = false; }
                }
            }
        }

        // These checks run every frame, even outside town, so requests set from elsewhere are
        // still applied.
        if (Trum_managment_new.SetTrumAndMarket) {
            Trum_managment_new.SetTrumAndMarket = false;
            Trum_managment_new.TargOffsetX = 0;
        }
        if (Trum_managment_new.SetTrumAndStorage) {
            Trum_managment_new.SetTrumAndStorage = false;
            Trum_managment_new.TargOffsetX = 428;
        }

        // The RectTransform is written only while the offset still differs from its target. Each
        // frame applies two Flow steps and one Fade step.
        if (Trum_managment_new.OffsetX != Trum_managment_new.TargOffsetX) {
            H_math.Flow(ref Trum_managment_new.OffsetX, Trum_managment_new.TargOffsetX, 1, 2);
            H_math.Flow(ref Trum_managment_new.OffsetX, Trum_managment_new.TargOffsetX, 1, 2);
            H_math.Fade(ref Trum_managment_new.OffsetX, Trum_managment_new.TargOffsetX, 5);
            Vector3 pos = GetComponent<RectTransform>().anchoredPosition;
            pos.x = Trum_managment_new.OffsetX;
            GetComponent<RectTransform>().anchoredPosition = pos;
        }
    }
}
