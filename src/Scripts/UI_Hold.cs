/*
 * Drives one item window that serves as the ship's hold, a town market or a storage depot, chosen
 * by the static WindowType before the object is enabled. On enable it skins the panels, greys out
 * categories that have no items, refreshes the capacity readout and selects the first category.
 * Selecting a category empties the list and asks ConfigPanel to fill ContentList; in the following
 * LateUpdate, AddItems clones the first ItemList child as a template for each usable entry there.
 * The amount buttons choose a quantity of 1, 10 or 50, which SellOne and SellTen pass to
 * ConfigPanel's trade calls before the visible counts and capacity bar are patched in place.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hold : MonoBehaviour
{
	/// <summary>
	/// Set before the window is enabled and branched on almost everywhere; SelectCategory and
	/// AddItems treat any value other than 0 or 1 as storage.
	/// </summary>
	public static int WindowType = 0;   // 0 - Hold    1 - Market    2 - Storage
	/// <summary>
	/// Both capacity fields are reloaded from the profile's Mass and TrumExtension at the start of
	/// SellOne and SellTen.
	/// </summary>
	public static int currentCapacity = 2000;
	public static int maxCapacity = 2000;

	/// <summary>
	/// Quantity used by the next trade; SelectAmount sets it to 1, 10 or 50.
	/// </summary>
	public int currentAmountValue = 1;
	/// <summary>
	/// Assigned in Start; the trade refresh code reaches the selected slot and the amount, price
	/// and weight labels through it.
	/// </summary>
	public static UI_Hold singletne;

	public Image WindowUpPanel;
    public Image ItemsPanel;
    public ScrollRect ItemsScrollRect;
    [SerializeField] private GridLayoutGroup itemsGridLayoutGroup;
	public Image WindowDownPanel;
    public Text ItemName;
    public Text ItemDescription;
	public Text ItemParamsTitle;
	public Text ItemParamsTitleOLD;
    public Text ItemParams;
    public Text ItemParamsOLD;
    public Text ItemParamsTitle2;
    public Text ItemParams2;
    public ScrollRect ItemParamsScrollRect;

	/// <summary>
	/// Indexed directly by DisableCategory; EnableCategorys walks entries 0 to 5, and
	/// CheckCategorys can only disable entries 1 to 5.
	/// </summary>
	public GameObject[] Trum_Categories;
	public GameObject All, Cannons, Rigging, Artefacts, Equipment, Goods;

    public GameObject SellWindow; 
	public GameObject ItemList;
	public GameObject CapacityTXT; 
	public RectTransform SellOneBTN, SellTenBTN; 
	public GameObject SellOnePanel, SellTenPanel; 
	public Text SellOneTXT, SellTenTXT;
    public Text SellOneTitle, SellTenTitle;
	public GameObject SellWeightTXT, SellWeightICN, SellCoinstICN;
	public Sprite WeightICN, CoinsICN;

	public GameObject ContentList;

	public Text ItemAmountParam, ItemPriceParam, ItemWeightParam;

	/// <summary>
	/// The slot whose t_curr drives SelectAmount and the post-trade refresh, so it must be set
	/// before either runs.
	/// </summary>
	public Hold_Item seletdedItem;

	public string SelectedTXT = "";
	/// <summary>
	/// Holds the last argument to SelectCategory (1 to 6 in the switch); AddItems reads it to
	/// choose the extra slot type for categories 2, 3 and 5.
	/// </summary>
	public int selectedCategory = 1;

    private Color colorCategotyText = new Color(0.769f, 0.659f, 0.373f, 1f);
    private Color colorCategotyEnable = new Color(1f, 1f, 1f, 1f);
    private Color colorCategotyDisable = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// Each array has eight flags that CheckCategorys groups per category: entry 1 needs flag 6 or
    /// 7, entry 2 needs 1 or 3, entry 3 needs 5, entry 4 needs 2 or 4, and entry 5 needs 0.
    /// </summary>
    public static bool[] categorysHoldEnabled = new bool[8];
    public static bool[] categorysMarketEnabled = new bool[8];
    public static bool[] categorysStorageEnabled = new bool[8];

    public Sprite HoldUpPanel, HoldItemsPanel, HoldDownPanel;
    public Sprite MarketUpPanel, MarketItemsPanel, MarketDownPanel;
    public Sprite StorageUpPanel, StorageItemsPanel, StorageDownPanel;

	public RectTransform AmountLeftBTN, AmountCenterBTN, AmountRightBTN;

	public CraftComponentMobile craftComponentPrefab;
    public RectTransform craftComponentsPanel;

	public HelpContentData ShopHelpData;

    public Slider CapacitySlider;

    /// <summary>
    /// Button 0 picks 1, button 1 picks 10, and any other value picks 50; the price, weight and
    /// title labels are then rebuilt for that quantity.
    /// </summary>
    public void SelectAmount(int button)
    {
	    // Restores all three buttons to the height captured in Start, using the left button's
	    // width, so only the chosen button stays 10 units taller.
	    AmountLeftBTN.sizeDelta = AmountCenterBTN.sizeDelta = AmountRightBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, amountStartHeight);

	    
	    if (button == 0)
	    {
		    AmountLeftBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, AmountLeftBTN.sizeDelta.y + 10);
		    currentAmountValue = 1;
	    }
	    else if (button == 1)
	    {
		    AmountCenterBTN.sizeDelta = new Vector2(AmountCenterBTN.sizeDelta.x, AmountCenterBTN.sizeDelta.y + 10);
		    currentAmountValue = 10;
	    }
	    else 
	    {
		    AmountRightBTN.sizeDelta = new Vector2(AmountRightBTN.sizeDelta.x, AmountRightBTN.sizeDelta.y + 10);
		    currentAmountValue = 50;
	    }
	    
	    if (WindowType == 1)
	    {
		    // Market price comes from GetTotalPrice: a price of 50, an offer of 1.2 and an amount
		    // of 10 round to 600 and show "-600".
		    SellOneTXT.text = "-" + GetTotalPrice(seletdedItem.t_curr, currentAmountValue).ToString();
	    }
	    else if (seletdedItem.t_curr._SysIndex == 353 &&
	             ConfigPanel.Singleton.Profile.map.currentMapNumber != 3)
	    {
		    // Items with _SysIndex 353 are priced at a flat 120 each on every map except
		    // currentMapNumber 3; all other items use their sell price.
		    SellOneTXT.text = "+" + (120 * currentAmountValue).ToString();
	    }
	    else
	    {
		    SellOneTXT.text = "+" + (seletdedItem.t_curr._Price_SELL.Get() * currentAmountValue).ToString();
	    }

	    if (WindowType == 0)
	    {
		    // Mass is divided by 100 here, as in UpdateCapacity and CheckOverload: a _Mass of 250
		    // times 10 gives "-25".
		    SellTenTXT.text = "-" + System.Math.Round((seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2).ToString();

		    if ((Events.Singletone != null) && Events.InTown)
		    {
                SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue.ToString()).ToUpper();
			}
		    else
		    {
                SellOneTitle.text = (GetThrowAwayLocalization() + " " + currentAmountValue.ToString()).ToUpper();
				// Outside town the main button throws cargo away, so its label switches from coins
				// to the unrounded weight freed.
				SellOneTXT.text = "-" + ((seletdedItem.t_curr._Mass / 100f) * currentAmountValue).ToString();
			}
            SellTenTitle.text = (GetToWarehouseLocalization() + " " + currentAmountValue.ToString()).ToUpper();
	    }
	    else if (WindowType == 1)
	    {
            SellOneTitle.text = (GetBuyLocalization() + " " + currentAmountValue.ToString()).ToUpper();
            // In the market the weight label shows the weight the purchase would add.
            singletne.SellWeightTXT.GetComponent<Text>().text = "+" + System.Math.Round((seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2).ToString();
	    }
	    else if (WindowType == 2)
	    {
		    SellTenTXT.text = "+" + System.Math.Round((seletdedItem.t_curr._Mass / 100f * currentAmountValue), 2).ToString();
            SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue.ToString()).ToUpper();
            SellTenTitle.text = (GetToShipLocalization() + " " + currentAmountValue.ToString()).ToUpper();
        }
	    
	    if (WindowType == 1)
	    {
		    // Only in the market are the selected item's craft components rebuilt after each
		    // amount change.
		    seletdedItem.CraftComponents();
	    }
    }

    /// <summary>
    /// Serves as sell, throw away or buy depending on the window and town state. The scroll
    /// position is saved first because the trade rebuilds or relabels the list.
    /// </summary>
    public void SellOne()
    {
	    // save scroll position
	    float scrollPosition = ItemList.GetComponentInParent<ScrollRect>().verticalNormalizedPosition;
		maxCapacity = ConfigPanel.Singleton.Profile.TrumExtension;
		currentCapacity = ConfigPanel.Singleton.Profile.Mass;

		// Hold and storage both sell when in town and otherwise throw away, using the same
		// Events.InTown test.
		if (WindowType == 0 || WindowType == 2)
		{
			if ((Events.Singletone != null) && Events.InTown)
				ConfigPanel.Singleton.SELL_Selected(currentAmountValue);
			else
				ConfigPanel.Singleton.Click_Throw_Away(currentAmountValue);

			RefreshUIAfterTrade();
		} else if (CheckOverload(seletdedItem.t_curr, currentAmountValue))
		{
			ShowOverloadConfirmation(ProceedBuy);
		} else
		{
			ProceedBuy();
		}
		
		// The restore is scheduled in every branch, including while an overload confirmation is
		// still open.
		StartCoroutine(SetScrollPosition(scrollPosition));
	}
    
    /// <summary>
    /// Waiting until the end of the frame lets the trade's layout changes settle before the saved
    /// position is written back.
    /// </summary>
    private IEnumerator SetScrollPosition(float position)
    {
	    yield return new WaitForEndOfFrame();
	    
	    ItemList.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = position;
    }

    /// <summary>
    /// Buys currentAmountValue units and patches the UI; it is called directly or as the overload
    /// confirmation callback.
    /// </summary>
    private void ProceedBuy()
    {
	    ConfigPanel.Singleton.BUY_DEFAULT(currentAmountValue);
	    RefreshUIAfterTrade();
    }

    /// <summary>
    /// After a hold or storage trade, the moved amount is subtracted from the slot's own count
    /// text. After a market purchase, the owned count is looked up in the profile so the amount,
    /// price and weight labels can be rewritten.
    /// </summary>
    private void RefreshUIAfterTrade()
    {
	    UpdateCapacity();
	    
	    if (WindowType == 0 || WindowType == 2)
	    {
		    // The count is parsed from the label, so it must hold an integer; AddItems turns a
		    // blank " " into "1" for this. For example, "12" with 10 sold becomes "2".
		    singletne.seletdedItem.itemAmount.text = (System.Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
		    singletne.seletdedItem.SelectItem(true);
	    }
	    else if (WindowType == 1)
	    {
		    var profile = ConfigPanel.Singleton.Profile;
		    
		    int val = 0;
		    // The loop bound comes from itemWhere, so itemProduct and itemCount must be at least
		    // as long. If several entries match, the last one's count is kept.
		    for (int n = 0; n < profile.itemWhere.Length; n++)
		    {
			    if (profile.itemProduct[n] == singletne.seletdedItem.t_curr._SysIndex)
			    {
				    val = profile.itemCount[n];
                    
				    Trum_managment_new.singletone.RefreshTrum();

				    // Fraction items rebuild the whole category list instead of patching labels,
				    // and the method returns early.
				    if (singletne.seletdedItem.t_curr._Type == AWE_global.SlotType.Fraction)
				    {
					    SelectCategory(selectedCategory);
					    return;
				    }
			    }
		    }
            
		    if (val != 0)
		    {
			    singletne.ItemAmountParam.text = (System.Convert.ToInt32(singletne.ItemAmountParam.text) + currentAmountValue).ToString();
                if (singletne.seletdedItem.t_curr._SysIndex == 353 && profile.map.currentMapNumber != 3)
                {
                    singletne.ItemPriceParam.text = (120 * val).ToString();
                }
                else
                {
                    singletne.ItemPriceParam.text = (singletne.seletdedItem.t_curr._Price_SELL.Get() * val).ToString();
                }

				// Weight is rounded up from the owned count: a _Mass of 250 with 3 owned gives
				// 7.5, shown as "8".
				singletne.ItemWeightParam.text = System.Math.Ceiling(singletne.seletdedItem.t_curr._Mass / 100f * val).ToString();
			}
	    }
    }
    
    /// <summary>
    /// Second trade button: the hold sends items to storage, storage sends them to the ship, and
    /// the market buys a fixed 10, matching the "BUY 10" title set in OnEnable.
    /// </summary>
    public void SellTen()
    {
	    maxCapacity = ConfigPanel.Singleton.Profile.TrumExtension;
		currentCapacity = ConfigPanel.Singleton.Profile.Mass;

		if (WindowType == 0)
		{
			ConfigPanel.Singleton.Click_To_STORAGE(currentAmountValue);
		}
	    else if (WindowType == 2)
		{
			ConfigPanel.Singleton.Click_To_TRUM(currentAmountValue);
	    }
	    else
		{
			ConfigPanel.Singleton.BUY_DEFAULT(10);
		}

		UpdateCapacity();

	    if (WindowType == 0 || WindowType == 2)
	    {		    
		    singletne.seletdedItem.itemAmount.text = (System.Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
		    singletne.seletdedItem.SelectItem(true);
        }
    }

    /// <summary>
    /// Clears details and selection highlights, resets the category label colours and scrolls to
    /// the top. It then removes every cloned slot, leaving only the template at child 0.
    /// </summary>
    public void Unselect()
    {
	    ItemDescription.text = ItemName.text = "";
	    ItemsScrollRect.normalizedPosition = new Vector2(0f, 1f);
	    SellWindow.SetActive(false);
        
	    All.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    Cannons.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    Rigging.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    Artefacts.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    Equipment.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    Goods.transform.GetChild(0).GetComponent<Text>().color = colorCategotyText;
	    
	    for (int n = 0; n < ItemList.transform.childCount; n++)
	    {
		    ItemList.transform.GetChild(n).transform.GetChild(0).gameObject.SetActive(false);
	    }

	    // Walks backwards so detaching a child does not shift the indices still to be visited.
	    // Index 0 is kept because it is the template cloned by AddItems.
	    for (int n = ItemList.transform.childCount - 1; n >= 1; n--)
	    {
		    Destroy(ItemList.transform.GetChild(n).gameObject);
		    // Destroy only takes effect at the end of the frame, so detaching now keeps dying
		    // slots out of childCount and out of the next AddItems pass.
		    ItemList.transform.GetChild(n).SetParent(null);
	    }

	    IndexingTovar();
    }

	public void UnselectItems()
	{
		for (int n = 0; n < ItemList.transform.childCount; n++)
		{
			ItemList.transform.GetChild(n).transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Empties the list, highlights the chosen label and asks ConfigPanel to show that slot type
	/// from the hold, market or storage source. The list itself is built later, in LateUpdate.
	/// Values outside 1 to 6 still clear the list but request nothing.
	/// </summary>
	public void SelectCategory(int category)
    {
        Unselect();
        

        switch (category)
        {
            case 1: //All
                All.transform.GetChild(0).GetComponent<Text>().color = Color.white;
	            if (WindowType == 0)
	            {
		            ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.All);
	            }
	            else if (WindowType == 1)
	            {
		            ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.All);
	            }
	            else
	            {
		            ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.All);
	            }
                break;

            case 2: //Cannons
                Cannons.transform.GetChild(0).GetComponent<Text>().color = Color.white;
	            if (WindowType == 0)
	            {
		            ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Component);
	            }
	            else if (WindowType == 1)
	            {
		            ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Component);
	            }
	            else
	            {
		            ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Component);
	            }

	            // Cannons, Rigging and Equipment set uniteCategorys so AddItems requests a second
	            // slot type (Fraction, Borts or Squad) for a combined list.
	            uniteCategorys = true;
                break;

            case 3: //Rigging
                Rigging.transform.GetChild(0).GetComponent<Text>().color = Color.white;
	            if (WindowType == 0)
	            {
		            ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Meych);
                }
                else if (WindowType == 1)
                {
					ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Meych);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Meych);
                }
	            uniteCategorys = true;
                break;

            case 4: //Artefacts
                Artefacts.transform.GetChild(0).GetComponent<Text>().color = Color.white;
	            if (WindowType == 0)
	            {
		            ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Snaryad);
	            }
	            else if (WindowType == 1)
	            {
		            ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Snaryad);
	            }
	            else
	            {
		            ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Snaryad);
	            }
                break;

            case 5: //Equipment
                Equipment.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                if (WindowType == 0)
                {
					ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Storage);

                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Storage);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Storage);
                }
                uniteCategorys = true;
                break;

            case 6: //Goods
                Goods.transform.GetChild(0).GetComponent<Text>().color = Color.white;
	            if (WindowType == 0)
	            {
		            ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Rest);
	            }
	            else if (WindowType == 1)
	            {
		            ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Rest);
	            }
	            else
	            {
		            ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Rest);
	            }
                break;
        }
        SellWindow.SetActive(false);
	    selectedCategory = category;
	    // Defers AddItems to LateUpdate instead of building the list here.
	    addInlist = true;
	}

	/// <summary>
	/// Registered as the mobile back action in OnEnable; deactivating the object triggers the
	/// cleanup in OnDisable.
	/// </summary>
	public void CloseHold()
	{
		SellWindow.SetActive(false);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Consumed once per LateUpdate. AddItems sets it again after a united request, so a second
	/// pass appends the extra type's items without clearing the list.
	/// </summary>
	private bool addInlist = false;
    private bool uniteCategorys = false;
	public Transform TUT_Coord_Item = null;
	/// <summary>
	/// Unhighlighted amount-button height, captured in Start and restored by SelectAmount.
	/// </summary>
	private float amountStartHeight;
    
    //--------comparing
    [SerializeField] private ComparePanel comparePanel;
    public Button compareButton;
    
    /// <summary>
    /// Clones the template slot for each ContentList child tagged "ItemInventory" and copies its
    /// icon, amount text and indices. In the market, ships and decor items are skipped after a
    /// lookup in Events.InTown_sale_list by slot index.
    /// </summary>
    public void AddItems()
    {
	    
		int itemsCount = 0;
        bool AddFisrst = false;

        for (int n = 0; n < ContentList.transform.childCount; n++)
        {
            if (ContentList.transform.GetChild(n).tag.Equals("ItemInventory"))
            {
                // Entries whose MyIndex_Item is -1 are skipped and get no slot.
                if (ContentList.transform.GetChild(n).GetComponent<PredlogItem>().MyIndex_Item == -1) continue;

                if (WindowType == 1)
                {
                    int listIndex = ContentList.transform.GetChild(n).GetComponent<PredlogItem>().MyIndex_Slot;
                    var tovar = Events.InTown_sale_list[listIndex];

                    if (tovar._Type == AWE_global.SlotType.SHIP || tovar.IsDecor)
                        continue;
                }

                var tovarSlot = Instantiate(ItemList.transform.GetChild(0).gameObject);
                tovarSlot.transform.SetParent(ItemList.transform);
                // The name carries the ContentList index, not the slot's position in ItemList.
                tovarSlot.name = "Item"+ n;
                tovarSlot.transform.GetChild(1).GetComponent<Image>().sprite = ContentList.transform.GetChild(n).GetChild(0).GetComponent<Image>().sprite;
                // The amount badge is hidden in the market and shown in the hold and storage.
                tovarSlot.GetComponent<Hold_Item>().itemAmountBG.SetActive(WindowType != 1);
                tovarSlot.GetComponent<Hold_Item>().itemAmount.text = ContentList.transform.GetChild(n).GetChild(1).GetComponent<Text>().text;

				// A single-space amount is shown as "1", which keeps the integer parsing in the
				// trade refresh from failing.
				if (tovarSlot.GetComponent<Hold_Item>().itemAmount.text.Equals(" "))
				{
					tovarSlot.GetComponent<Hold_Item>().itemAmount.text = "1";
				}
                tovarSlot.GetComponent<PredlogItem>().MyIndex_Item = ContentList.transform.GetChild(n).GetComponent<PredlogItem>().MyIndex_Item;
                tovarSlot.GetComponent<PredlogItem>().MyIndex_Slot = ContentList.transform.GetChild(n).GetComponent<PredlogItem>().MyIndex_Slot;
                tovarSlot.SetActive(true);
				itemsCount++;
            
                // Child 1 is the first clone, because child 0 is the template. It is selected and
                // sent to the compare panel as soon as the first item is added, on every AddItems
                // pass.
                if (!AddFisrst && ItemList.transform.GetChild(1) != null)
                {
	                ItemList.transform.GetChild(1).GetComponent<Hold_Item>().SelectItem(false);
	                
	                var predlogItem = ItemList.transform.GetChild(1).GetComponent<PredlogItem>();
	                predlogItem.ClickOnMe();
	                var tovar = predlogItem.GetTovar();
	                comparePanel.UpdateComparedItem1(tovar);
	                
                    AddFisrst = true;
                }
            }
        }

        // Requests the paired slot type and queues one more LateUpdate pass to append it. Clearing
        // uniteCategorys limits this to a single extra pass per category selection.
        if (uniteCategorys)
        {
            if (selectedCategory == 2)
            {
                if (WindowType == 0)
                {
					ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Fraction);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Fraction);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Fraction);
                }
            }
            else if(selectedCategory == 3)
            {
                if (WindowType == 0)
                {
					ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Borts);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Borts);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Borts);
                }
            }
            else if (selectedCategory == 5)
            {
                if (WindowType == 0)
                {
					ConfigPanel.Singleton.Show_TRUMED_TOWAR(AWE_global.SlotType.Squad);
                }
                else if (WindowType == 1)
                {
                    ConfigPanel.Singleton.Show_MARKET_TOWAR(AWE_global.SlotType.Squad);
                }
                else
                {
                    ConfigPanel.Singleton.Show_STORED_TOWAR(AWE_global.SlotType.Squad);
                }
            }
            addInlist = true;
            uniteCategorys = false;
        }

        // Neighbour links are rebuilt after every pass so they cover the appended items too.
        IndexingTovar();

        // Only the template remains, so the compare panel is cleared.
        if (ItemList.transform.childCount <= 1)
        {
	        comparePanel.UpdateComparedItem1(null);
        }
    }


    
    /// <summary>
    /// Links each cloned slot to its neighbours' items: with clones at 1, 2 and 3, slot 2 gets
    /// prevTovar from 1 and nextTovar from 3. The first clone's prev and the last clone's next are
    /// left untouched, not cleared.
    /// </summary>
    public void IndexingTovar()
    {
	    int slotCount_ItemList = ItemList.transform.childCount;
	    for (int n = 1; n < slotCount_ItemList; n++)
	    {
		    var slot = ItemList.transform.GetChild(n).GetComponent<Hold_Item>();
		    GameObject prevSlot = n > 1 ? ItemList.transform.GetChild(n-1).gameObject : null;
		    GameObject nextSlot = n < (slotCount_ItemList - 1) ? ItemList.transform.GetChild(n+1).gameObject : null;

		    if (prevSlot != null)
		    {
			    slot.prevTovar = prevSlot.GetComponent<Hold_Item>().t_curr;
		    }
		    
		    if (nextSlot != null)
		    {
			    slot.nextTovar = nextSlot.GetComponent<Hold_Item>().t_curr;
		    }
	    }
    }

    /// <summary>
    /// Set through SetTovarForSelect and used once, after the next list build in LateUpdate, then
    /// cleared.
    /// </summary>
    private Tovar need_select_tovar = null;

    public void SetTovarForSelect(Tovar tovar)
    {
	    need_select_tovar = tovar;
    }

    /// <summary>
    /// Matches slots by _ID against the pending item, then selects and clicks every match.
    /// </summary>
    private void SelectNextTovar()
    {
	    if (need_select_tovar == null)
		    return;

	    int slotCount_ItemList = ItemList.transform.childCount;
	    for (int n = 1; n < slotCount_ItemList; n++)
	    {
		    var slot = ItemList.transform.GetChild(n).GetComponent<Hold_Item>();

		    if (slot.t_curr._ID == need_select_tovar._ID)
		    {
					slot.GetComponent<Hold_Item>().SelectItem(false); 
					slot.GetComponent<PredlogItem>().ClickOnMe();
		    }
	    }
    }

    /// <summary>
    /// Turning off raycastTarget stops the tab from receiving clicks; the tab is also greyed and
    /// its first child is hidden.
    /// </summary>
    public void DisableCategory(int category)
    {
        Trum_Categories[category].GetComponent<Image>().raycastTarget = false;
        Trum_Categories[category].GetComponent<Image>().color = colorCategotyDisable;
        Trum_Categories[category].transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run before CheckCategorys, which can only disable tabs, so tabs from a previous window
    /// type start enabled.
    /// </summary>
    public void EnableCategorys()
    {
        for (int n = 0; n < 6; n++)
        {
            Trum_Categories[n].GetComponent<Image>().raycastTarget = true;
            Trum_Categories[n].GetComponent<Image>().color = colorCategotyEnable;
            Trum_Categories[n].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Disables each tab whose slot-type flags are all false for the current window; entry 0 is
    /// never disabled here.
    /// </summary>
    public void CheckCategorys()
    {
        if (WindowType == 0)
        {
            if (!categorysHoldEnabled[6] && !categorysHoldEnabled[7]) DisableCategory(1);
            if (!categorysHoldEnabled[1] && !categorysHoldEnabled[3]) DisableCategory(2);
            if (!categorysHoldEnabled[5]) DisableCategory(3);
            if (!categorysHoldEnabled[2] && !categorysHoldEnabled[4]) DisableCategory(4);
            if (!categorysHoldEnabled[0]) DisableCategory(5);
        }
        else if(WindowType == 1)
        {
            if (!categorysMarketEnabled[6] && !categorysMarketEnabled[7]) DisableCategory(1);
            if (!categorysMarketEnabled[1] && !categorysMarketEnabled[3]) DisableCategory(2);
            if (!categorysMarketEnabled[5]) DisableCategory(3);
            if (!categorysMarketEnabled[2] && !categorysMarketEnabled[4]) DisableCategory(4);
            if (!categorysMarketEnabled[0]) DisableCategory(5);
        }
        else if (WindowType == 2)
        {
            if (!categorysStorageEnabled[6] && !categorysStorageEnabled[7]) DisableCategory(1);
            if (!categorysStorageEnabled[1] && !categorysStorageEnabled[3]) DisableCategory(2);
            if (!categorysStorageEnabled[5]) DisableCategory(3);
            if (!categorysStorageEnabled[2] && !categorysStorageEnabled[4]) DisableCategory(4);
            if (!categorysStorageEnabled[0]) DisableCategory(5);
        }
    }


    private void Start()
    {
        singletne = this;
        SellWindow.SetActive(false);
	    amountStartHeight = AmountLeftBTN.sizeDelta.y;
    }

    /// <summary>
    /// Hides the trum manager until OnDisable, registers the back action, resets the category tabs
    /// and capacity, and selects category 1, which queues the list build. It then applies the
    /// sprites, title, help data and button labels for the window type.
    /// </summary>
    private void OnEnable() //выключить все меши перед активацией
    {
	    Trum_managment_new.singletone.gameObject.SetActive(false);

	    ConfigPanel.Singleton.PushBackActionMobile(CloseHold);
        ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);

        EnableCategorys();
        CheckCategorys();

        // Both trade buttons start at the second button's size; the market branch then widens the
        // first button to 180.
        SellOneBTN.sizeDelta = SellTenBTN.sizeDelta;

        SellWeightTXT.SetActive(false);
	    SellWeightICN.SetActive(false);

        UpdateCapacity();

        SelectCategory(1);

        SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;

        if (WindowType == 0)
        {
	        WindowUpPanel.sprite = HoldUpPanel;
	        ItemsPanel.sprite = HoldItemsPanel;
	        WindowDownPanel.sprite = HoldDownPanel;
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_5", "CARGO HOLD"));
	        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
	        
            if ((Events.Singletone != null) && Events.InTown)
            {
                SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue.ToString()).ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = CoinsICN;
            }
            else
            {
                SellOneTitle.text = (GetThrowAwayLocalization() + " " + currentAmountValue.ToString()).ToUpper();
                SellCoinstICN.GetComponent<Image>().sprite = WeightICN;
			}
            // The warehouse button appears only when the town has a storage service.
            if (Events.InTown_serv_storage)
            {
				SellTenPanel.SetActive(true);
                SellTenTitle.text = (GetToWarehouseLocalization() + " " + currentAmountValue.ToString()).ToUpper();

			}
            else
            {
				SellTenPanel.SetActive(false);
			}
        }
        else if(WindowType == 1)
        {
	        WindowUpPanel.sprite = MarketUpPanel;
	        ItemsPanel.sprite = MarketItemsPanel;
	        WindowDownPanel.sprite = MarketDownPanel;
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_6", "MARKETPLACE"));
	        ConfigPanel.Singleton.CurrentHelpDataMobile = ShopHelpData;
            
            SellOneTitle.text = (GetBuyLocalization() + " " + currentAmountValue.ToString()).ToUpper();
            SellTenTitle.text = (GetBuyLocalization() + " 10").ToUpper();

            SellTenPanel.SetActive(false);

            SellOneBTN.sizeDelta = new Vector2(180, SellOneBTN.sizeDelta.y);

            SellWeightTXT.SetActive(true);
            SellWeightICN.SetActive(true);
        }
        else if (WindowType == 2)
        {
	        WindowUpPanel.sprite = StorageUpPanel;
	        ItemsPanel.sprite = StorageItemsPanel;
	        WindowDownPanel.sprite = StorageDownPanel;
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_4", "STORAGE"));
	        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
	        
            SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue.ToString()).ToUpper();
            SellTenTitle.text = (GetToShipLocalization() + " " + currentAmountValue.ToString()).ToUpper();
			SellTenPanel.SetActive(true);
		}

		if (H_Core.IsIpadPro11)
		{
			itemsGridLayoutGroup.childAlignment = TextAnchor.UpperCenter;
		}
        
		ItemsScrollRect.verticalNormalizedPosition = 1f;
		
		comparePanel.RefreshItems();
    }

    /// <summary>
    /// Reverses OnEnable: restores the trum manager, its title and its help data, and destroys the
    /// cloned slots through Unselect. It also hides the detail panels and destroys any craft
    /// component entries.
    /// </summary>
    private void OnDisable()
    {
	    Trum_managment_new.singletone.gameObject.SetActive(true);
	    Unselect();

        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);

        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);

        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("trading", "TRADING"));
	    ConfigPanel.Singleton.CurrentHelpDataMobile = Trum_managment_new.singletone.HelpData;

        if (craftComponentsPanel != null)
        {

            for(int n = 0; n < craftComponentsPanel.childCount; n++)
            {
                Destroy(craftComponentsPanel.GetChild(n).gameObject);
			}
        }
    }

    /// <summary>
    /// Builds the list queued by SelectCategory or AddItems, then applies a pending selection only
    /// after the new slots exist.
    /// </summary>
    private void LateUpdate()
    {
	    if (addInlist)
	    {
		    addInlist = false;
		    AddItems();
		    if (need_select_tovar != null)
		    {
			    SelectNextTovar();
			    need_select_tovar = null;
		    }
        }
    }

    private string GetBuyLocalization()
    {
        string txt = H_Localization.GetTextLang("buy", "BUY");

        return txt;
    }

    private string GetSellLocalization()
    {
        string txt = H_Localization.GetTextLang("sell", "SELL");

        return txt;
    }

    private string GetThrowAwayLocalization()
    {
        string txt = H_Localization.GetTextLang("throw_away", "THROW AWAY");

        return txt;
    }

    private string GetToWarehouseLocalization()
    {
        string txt = H_Localization.GetTextLang("to_warehouse", "TO WAREHOUSE");

        return txt;
    }

    private string GetToShipLocalization()
    {
        string txt = H_Localization.GetTextLang("to_ship", "TO SHIP");

        return txt;
    }

    /// <summary>
    /// Multiplies before scaling by 100: a Mass of 180000 plus a _Mass of 500 times 10 gives
    /// 185000, or 1850, which exceeds a TrumExtension of 1800 and returns true.
    /// </summary>
    private bool CheckOverload(Tovar tovar, int amount)
    {
        int weight = ConfigPanel.Singleton.Profile.Mass + tovar._Mass * amount;

        var calc = weight / 100f;

        return (calc > ConfigPanel.Singleton.Profile.TrumExtension);
    }

    private void ShowOverloadConfirmation(System.Action onConfirmAction)
    {
        H_Message.ShowMessage("warn_buy_overload", "buy", "cancel",
            onConfirmAction,
            null, null);
	}

    /// <summary>
    /// Multiplies the base price by the town's offer factor and the amount, then rounds to the
    /// nearest integer.
    /// </summary>
    public int GetTotalPrice(Tovar tovar, int amount)
    {
		return Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * amount);
	}

    /// <summary>
    /// A Mass of 123450 shows as "1235 / 2000" with the slider at about 0.617; the text rounds up
    /// but the slider uses the exact ratio.
    /// </summary>
    private void UpdateCapacity()
    {
        CapacityTXT.GetComponent<Text>().text = System.Math.Ceiling((ConfigPanel.Singleton.Profile.Mass * 0.01f)).ToString() + " / " + ConfigPanel.Singleton.Profile.TrumExtension.ToString();
        CapacitySlider.value = (ConfigPanel.Singleton.Profile.Mass * 0.01f) / ConfigPanel.Singleton.Profile.TrumExtension;
    }
}
