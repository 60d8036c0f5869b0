/*
 * Drives the equipment screen: it builds the scrollable list of unequipped inventory items,
 * highlights the ship and artefact slots that accept a chosen category, and tears both down again.
 * CheckItems reads the profile, subtracts copies already placed in slots, orders the entries by
 * category with Sort and clones a template entry for each through AddItems. SelectCategory tints
 * the matching slots and places a selector beside each, while DestroyItems, UnselectSlots and
 * DestroySelectors undo that work. The static singleton is assigned in Start, and
 * needUpdateSlotsAlert counts down over the first two frames after the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UI_Equip : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Start, not in Awake, so it does not yet point at this instance during other
    /// components' Awake calls.
    /// </summary>
    public static UI_Equip singleton;

    /// <summary>
    /// Its red value 0.098 is also what EquipSlot_newDrag compares against to recognise a slot
    /// highlighted by SelectCategory.
    /// </summary>
    private Color colorCategorySelected = new Color(0.098f, 0.698f, 0.859f, 1f);
    private Color colorCategoryNormal = new Color(0.824f, 0.824f, 0.824f, 1f);
    /// <summary>
    /// Selectors created by AddSelector, kept so DestroySelectors can remove them.
    /// </summary>
    private List<GameObject> selectors_list = new List<GameObject>();

    /// <summary>
    /// Horizontal anchored position of the item list, saved by DestroyItems before the entries are
    /// destroyed.
    /// </summary>
    public float lastListPosition;

    public RectTransform SlotsPanel;
    public GameObject ItemsBG;
    public GameObject ItemsBG_hide;
    public GameObject ItemsDescribtion;
    public ComparePanel comparePanel;
    public Scrollbar ItemsDescribtionScroll;
    public ScrollRect ItemsScrollRect;
    public Text WindowNameEquip;
    public Text WindowNameArtef;
    public GameObject SelectorTemplate;

    private AWE_global.SlotType selectedType;

    public GameObject[] Slots;
    public GameObject[] SlotsExtentions;
    public GameObject Abordage;
    public GameObject AbordageA;
    public GameObject Abordage_Sub1;
    public GameObject Abordage_Sub2;
    public GameObject Zoom;
    public GameObject ZoomA;
    public GameObject Zoom_Sub1;
    public GameObject Zoom_Sub2;
    public GameObject Parus1;
    public GameObject Parus1A;
    public GameObject Parus1_Sub1;
    public GameObject Parus1_Sub2;
    public GameObject Parus2;
    public GameObject Parus2A;
    public GameObject Parus2_Sub1;
    public GameObject Parus2_Sub2;
    public GameObject Parus3;
    public GameObject Parus3A;
    public GameObject Parus3_Sub1;
    public GameObject Parus3_Sub2;
    public GameObject Cannon1;
    public GameObject Cannon1A;
    public GameObject Cannon1_Sub1;
    public GameObject Cannon1_Sub2;
    public GameObject Cannon2;
    public GameObject Cannon2A;
    public GameObject Cannon2_Sub1;
    public GameObject Cannon2_Sub2;
    public GameObject Cannon3;
    public GameObject Cannon3A;
    public GameObject Cannon3_Sub1;
    public GameObject Cannon3_Sub2;
    public GameObject Case1;
    public GameObject Case1A;
    public GameObject Case1_Sub1;
    public GameObject Case1_Sub2;
    public GameObject Case2;
    public GameObject Case2A;
    public GameObject Case2_Sub1;
    public GameObject Case2_Sub2;
    public GameObject Case3;
    public GameObject Case3A;
    public GameObject Case3_Sub1;
    public GameObject Case3_Sub2;

    public GameObject UI_Artef;
    public GameObject Artef1;
    public GameObject Artef1_Sub1;
    public GameObject Artef1_Sub2;
    public GameObject Artef2;
    public GameObject Artef2_Sub1;
    public GameObject Artef2_Sub2;
    public GameObject Artef3;
    public GameObject Artef3_Sub1;
    public GameObject Artef3_Sub2;
    public GameObject Artef4;
    public GameObject Artef4_Sub1;
    public GameObject Artef4_Sub2;

    public GameObject SlotList;
    public GameObject ContentList;
    [SerializeField] private RectTransform itemListRT;
    public GameObject ItemList;
    public bool addInlist;

    public GameObject CantReconfigTXT;
    public HelpContentData HelpData;

    /// <summary>
    /// When this is true by the time Awake runs, the two window title texts are destroyed.
    /// </summary>
    public static bool isNewEquip = false;

    /// <summary>
    /// Set to 2 in OnEnable and decremented once per Update, so it is positive for the first two
    /// frames after enabling and 0 after that.
    /// </summary>
    [HideInInspector]
    public static int needUpdateSlotsAlert = 2;

    public void ComparePanelToggle()
    {
        comparePanel.gameObject.SetActive(!comparePanel.gameObject.activeSelf);
    }

    /// <summary>
    /// One list entry: the profile item index, its product, and how many copies remain outside
    /// equipment slots.
    /// </summary>
    public struct EquipSort {
        public Tovar tovar;
        public int itemWhereIndex;
        public int count;
    }

    /// <summary>
    /// Clones the first child of ItemList, which acts as the template, under ItemList and fills it
    /// for one product. Nothing is created when amount is zero or negative, so items whose every
    /// copy sits in a slot get no entry; SlotList is still hidden on every call. index_slot is the
    /// profile item index and is stored as MyIndex_Slot.
    /// </summary>
    public void AddItems (Tovar tovar, int index_slot, int amount) {
        SlotList.SetActive (false);
        
        if (amount > 0) {
            GameObject item = Instantiate (ItemList.transform.GetChild (0).gameObject, ItemList.transform.GetChild (0).transform.position, ItemList.transform.GetChild (0).transform.rotation, ItemList.transform);
            
            item.GetComponent<Equip_Item> ().CurrentTovar = tovar;
            item.transform.GetChild (1).GetComponent<Image>().sprite = tovar.spriteIcon;
            item.GetComponent<PredlogItem> ().MyIndex_Item = 0;
            item.GetComponent<PredlogItem> ().MyIndex_Slot = index_slot;
            item.GetComponent<Equip_Item> ().ItemType = tovar._Type;
            item.GetComponent<Equip_Item> ().CurrentTowarAmount.text = amount.ToString();
            item.SetActive (true);
        }
    }

    /// <summary>
    /// Builds the item list from the profile. Only inventory entries (itemWhere 0) with a valid
    /// product index and one of the six equipment types are counted, and each slot referencing that
    /// entry subtracts one copy. Example: itemCount 3 with two slots pointing at the index leaves
    /// one entry with amount 1 shown. Existing entries are not removed here, so calling this twice
    /// without DestroyItems adds a second set.
    /// </summary>
    public void CheckItems () {
        ConfigPanel cfg = ConfigPanel.Singleton;
        SaveDataProfile Profile = cfg.Profile;

        ItemList.GetComponent <RectTransform>().sizeDelta = new Vector2 (900f, ItemList.GetComponent <RectTransform>().sizeDelta.y);

        List<EquipSort> equipSorts = new List<EquipSort>();

        for (int i=0; i<Profile.itemWhere.Length; i++) {
            if (Profile.itemWhere[i] == 0 && Profile.itemProduct[i] >= 0) { //itemWhere == 0 это инвентарь  
                Tovar tovarBuf = cfg.TowarListLoad.Tovars[Profile.itemProduct[i]]; //берем товар

                if (tovarBuf._Type == AWE_global.SlotType.Parus || tovarBuf._Type == AWE_global.SlotType.Case || tovarBuf._Type == AWE_global.SlotType.Canon || tovarBuf._Type == AWE_global.SlotType.Guns || tovarBuf._Type == AWE_global.SlotType.Zoom || tovarBuf._Type == AWE_global.SlotType.Artefact) {

                    int TovarAmount = Profile.itemCount[i];
                                                                                                   
                    // Loops over cfg.AllSlots_New, so allSlotsEqIndx needs at least that many
                    // entries. A slot reduces the count when its stored index equals i.
                    for (int s=0; s<cfg.AllSlots_New.Length; s++) {
                        if (Profile.allSlotsEqIndx[s].Get() != -1 && cfg.TowarListLoad.Tovars[Profile.itemProduct[Profile.allSlotsEqIndx[s]]] == tovarBuf && Profile.allSlotsEqIndx[s].Get() == i) {
                            TovarAmount -=1;
                        }
                    }

                    EquipSort sort = new EquipSort
                    {
                        tovar = tovarBuf,
                        count = TovarAmount,
                        itemWhereIndex = i
                    };

                    equipSorts.Add(sort);
                
                }
            }
        }

        equipSorts = Sort(equipSorts);

        for (int i = 0; i < equipSorts.Count; i++)
        {
            AddItems( equipSorts[i].tovar,  equipSorts[i].itemWhereIndex,  equipSorts[i].count);
        }
    }

    /// <summary>
    /// Groups entries by type in the fixed order Parus, Guns, Case, Zoom, Artefact, Canon, keeping
    /// profile order inside each group. It makes one pass per type, so an entry whose type is not
    /// in arrSort would be dropped; CheckItems only supplies these six types.
    /// </summary>
    private List<EquipSort> Sort(List<EquipSort> equipSorts)
    {
        List<EquipSort> returnList = new List<EquipSort>();
        AWE_global.SlotType[] arrSort = new AWE_global.SlotType[] { AWE_global.SlotType.Parus, AWE_global.SlotType.Guns, AWE_global.SlotType.Case, AWE_global.SlotType.Zoom, AWE_global.SlotType.Artefact, AWE_global.SlotType.Canon };
        for (int j = 0; j < arrSort.Length; j++)
        {
            for (int i = 0; i < equipSorts.Count; i++)
            {
                if (equipSorts[i].tovar._Type == arrSort[j])
                {
                    returnList.Add(equipSorts[i]);
                }
            }
        }
        return returnList;
    }

    /// <summary>
    /// Feeds the first real list entry to the compare panel. Child 0 is the template, so at least
    /// two children are needed; with an empty list nothing is compared.
    /// </summary>
    public void ComparePanelInit() {

            if (ItemList.transform.childCount > 1) {
                
                Tovar tovarBuf1 = ItemList.transform.GetChild (1).GetComponent<Equip_Item> ().CurrentTovar; //берем товар
                comparePanel.UpdateComparedItem1(tovarBuf1);
            }
           
    }

    /// <summary>
    /// Clears the list for rebuilding: saves the scroll position, resets slot colors, hides the
    /// first child of every entry and destroys every entry except the template at index 0.
    /// </summary>
    public void DestroyItems () {

        lastListPosition = itemListRT.anchoredPosition.x;

        UnselectSlots();

        for (int a = 0; a < ItemList.transform.childCount; a++) {
            ItemList.transform.GetChild(a).transform.GetChild(0).gameObject.SetActive(false);
        }

        // Destroy is deferred until the end of the frame, so childCount stays the same during this
        // loop and every index from 1 up is reached.
        for (int i=1; i<ItemList.transform.childCount; i++) {
            Destroy(ItemList.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides the first child of every entry, template included, and clears its firsttouch flag.
    /// </summary>
    public void UnselectItems () {
        for (int a = 0; a < ItemList.transform.childCount; a++) {
            ItemList.transform.GetChild(a).transform.GetChild(0).gameObject.SetActive(false);
            ItemList.transform.GetChild(a).GetComponent<Equip_Item> ().firsttouch = false;
        }
    }

    private void Awake()
    {
        if (isNewEquip)
        {
            Destroy(WindowNameEquip.gameObject);
            Destroy(WindowNameArtef.gameObject);
        }
    }

    void Start() {
        singleton = this;
    }

    /// <summary>
    /// Sets interactable on the Button of every slot and slot extension; each of these objects is
    /// expected to carry a Button.
    /// </summary>
    void SetSlotsActive(bool is_active)
    {
        foreach (var slot in Slots)
        {
            slot.GetComponent<Button>().interactable = is_active;
        }
        foreach (var slot in SlotsExtentions)
        {
            slot.GetComponent<Button>().interactable = is_active;
        }
    }

    /// <summary>
    /// Places a copy of SelectorTemplate beside the given slot, in the slot's own parent. Parenting
    /// it to the slot without keeping world position and then to the slot's parent while keeping it
    /// puts the selector where the slot is. Taking the slot's sibling index inserts it just before
    /// the slot, so UGUI draws it underneath. Anchors, pivot and anchoredPosition are then copied
    /// so its layout matches the slot, and scale is reset to 1.
    /// </summary>
    public void AddSelector(Transform parent)
    {
        GameObject selector = Instantiate(SelectorTemplate);
        selector.name = "EquipSlotSelector_" + parent.name;

        selector.transform.SetParent(parent.transform, false);
        selector.transform.SetParent(parent.transform.parent, true);
        selector.transform.SetSiblingIndex(parent.transform.GetSiblingIndex());

        selector.GetComponent<RectTransform>().anchorMin = parent.GetComponent<RectTransform>().anchorMin;
        selector.GetComponent<RectTransform>().anchorMax = parent.GetComponent<RectTransform>().anchorMax;
        selector.GetComponent<RectTransform>().pivot = parent.GetComponent<RectTransform>().pivot;


        selector.GetComponent<RectTransform>().anchoredPosition = parent.GetComponent<RectTransform>().anchoredPosition;
        selector.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        selector.SetActive(true);

        selectors_list.Add(selector);
    }

    /// <summary>
    /// Destroys every selector that AddSelector has created.
    /// </summary>
    public void DestroySelectors()
    {
        foreach (var selector in selectors_list)
        {
            Destroy(selector);
        }
    }

    /// <summary>
    /// Highlights the slots that can take the given category: each slot that is active and has an
    /// interactable Button is tinted with colorCategorySelected and gets a selector. Earlier
    /// selectors are removed first, but earlier tints are not reset here; UnselectSlots does that.
    /// Guns maps to the Abordage slot, and Zoom is offered only while the Abordage button is
    /// interactable. Any other category only clears the selectors.
    /// </summary>
    public void SelectCategory(AWE_global.SlotType category)
    {
        DestroySelectors();
        
        if (category == AWE_global.SlotType.Parus)
        {
            if (Parus1.GetActive() && Parus1.GetComponent<Button>().interactable)
            {
                Parus1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus1.transform);
            }
            if (Parus2.GetActive() && Parus2.GetComponent<Button>().interactable)
            {
                Parus2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus2.transform);
            }
            if (Parus3.GetActive() && Parus3.GetComponent<Button>().interactable)
            {
                Parus3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Parus3.transform);
            }
        }
        else if (category == AWE_global.SlotType.Canon)
        {
            if (Cannon1.GetActive() && Cannon1.GetComponent<Button>().interactable)
            {
                Cannon1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon1.transform);
            }
            if (Cannon2.GetActive() && Cannon2.GetComponent<Button>().interactable)
            {
                Cannon2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon2.transform);
            }
            if (Cannon3.GetActive() && Cannon3.GetComponent<Button>().interactable)
            {
                Cannon3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Cannon3.transform);
            }
        }

        else if (category == AWE_global.SlotType.Case)
        {
            if (Case1.GetActive() && Case1.GetComponent<Button>().interactable)
            {
                Case1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case1.transform);
            }
            if (Case2.GetActive() && Case2.GetComponent<Button>().interactable)
            {
                Case2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case2.transform);
            }
            if (Case3.GetActive() && Case3.GetComponent<Button>().interactable)
            {
                Case3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Case3.transform);
            }
        }

        else if (category == AWE_global.SlotType.Guns)
        {
            if (Abordage.GetActive() && Abordage.GetComponent<Button>().interactable)
            {
                Abordage.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Abordage.transform);
            }
        }

        else if (category == AWE_global.SlotType.Zoom)
        {
            if (Abordage.GetComponent<Button>().interactable)
            {
                if (Zoom.GetActive() && Zoom.GetComponent<Button>().interactable)
                {
                    Zoom.GetComponent<Image>().color = colorCategorySelected;
                    AddSelector(Zoom.transform);
                }
            }
        }

        else if (category == AWE_global.SlotType.Artefact)
        {
            if (Artef1.GetActive() && Artef1.GetComponent<Button>().interactable)
            {
                Artef1.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef1.transform);
            }
            if(Artef2.GetActive() && Artef2.GetComponent<Button>().interactable) {
                Artef2.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef2.transform);
            }
            if(Artef3.GetActive() && Artef3.GetComponent<Button>().interactable) {
                Artef3.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef3.transform);
            }
            if(Artef4.GetActive() && Artef4.GetComponent<Button>().interactable) {
                Artef4.GetComponent<Image>().color = colorCategorySelected;
                AddSelector(Artef4.transform);
            }
        }
    }

    /// <summary>
    /// Returns every entry of Slots to colorCategoryNormal; SlotsExtentions keep their color.
    /// </summary>
    public void UnselectSlots() {
        for(int  i = 0; i < Slots.Length; i++) {
            Slots[i].GetComponent<Image>().color = colorCategoryNormal;
        }
   }

    /// <summary>
    /// Restarts the two-frame countdown each time the panel is enabled.
    /// </summary>
    void OnEnable () {
        needUpdateSlotsAlert = 2;
    }

    void OnDisable () {
    }

    void Update() {
        if (needUpdateSlotsAlert > 0) { needUpdateSlotsAlert--; }
    }
}
