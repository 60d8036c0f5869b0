/*
 * Shows a stat comparison of a left item and a right item, either beside the equipment screen or
 * beside the shop item list, and slides the panel in and out. UpdateComparedItem1 sets the left
 * item and builds its parameter table through GenerateDescription. ShowItem2Info builds the same
 * table for the right item and colours each row against the stored left table. In the shop layout,
 * RefreshItems reads the selected shop row and hands it to FillListByTovar or ShowItem2Info;
 * FillListByTovar lists comparable equipped and held items cloned from the list's first child.
 * leftSign and rightSign track the two markers, while ButtonClick and MovePanel animate the
 * anchored x between posMin and posMax.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComparePanel : MonoBehaviour
{
	public enum SignType
	{
		LeftSign,
		RightSign
	}

	public GameObject selectorObject;

	/// <summary>
	/// Rich-text colours passed to GetResultString. colorRed marks a lone nonzero value that counts
	/// against its item, colorGreen marks the better side of a differing pair, and colorBase means
	/// no highlight.
	/// </summary>
	const string colorRed = "#FF4400FF";
	const string colorGreen = "#44FF00FF";
	const string colorBase = "white";
	/// <summary>
	/// Tints for the left and right markers, also applied to the two arrow panels in Start.
	/// </summary>
	Color leftSignColor = new Color(69f / 255f, 188f / 255f, 1f, 1f) * 1;
    Color rightSignColor = new Color(1f, 69f / 255f, 214f / 255f, 1f) * 1;

	/// <summary>
	/// Set once a shop selection became the right item. The next shop refresh then makes the
	/// selected row the new left item instead of comparing again.
	/// </summary>
	bool secondSelectedInShop = false;

	Tovar item1Tovar = null;
	Tovar item2Tovar = null;

	/// <summary>
	/// Left item's parameter table, rebuilt by UpdateComparedItem1. ShowItem2Info does nothing
	/// while it is null.
	/// </summary>
	Dictionary<string, TovarParameter> item1parameters = null;

	GameObject leftSign;
	GameObject rightSign;
	[SerializeField]
	GameObject compareSignPrefab;
	public GameObject CompareSignPrefab { get { return compareSignPrefab; } }

	/// <summary>
	/// Slide speed in units per second; posMin is the shown x and posMax the hidden x. In equip
	/// mode they stay 0 and 640; in shop mode Start sets them to 3 and the panel width.
	/// </summary>
	float moveSpeed = 1500;
	float posMin;
	float posMax = 640;

	[SerializeField]
	Image leftSignPanel;
	[SerializeField]
	Image rightSignPanel;

	/// <summary>
	/// Chooses between two layouts: beside the equipment panel, which it hides while open, or
	/// beside the sell window with its own item list.
	/// </summary>
	[SerializeField]
	bool isEquipComparePanel;

	[SerializeField]
	GameObject hideGameObject;
	/// <summary>
	/// True only when OnEnable hid hideGameObject, so OnDisable reactivates only what this panel
	/// hid.
	/// </summary>
	bool isHided;

	[SerializeField]
	Image buttonImage;

	[SerializeField]
	GameObject baseCompareItem;

	[SerializeField]
	GameObject compareList;

	[SerializeField]
	GameObject shopItemsList;

	[SerializeField]
	RectTransform sellWindowRT;

	[SerializeField]
	Text aboardTitle;

	[Header("Наименования")]
    [SerializeField]
    Text item1Name;
	[SerializeField]
	Text item2Name;

	[Header("Расположение")]
	[SerializeField]
	Text item1Hold;
	[SerializeField]
	Text item2Hold;

	[Header("Описание")]
	[SerializeField]
	Text item1Description;
	[SerializeField]
	Text item2Description;

	[Header("Параметры 1")]
	[SerializeField]
	Text item1ParamsTitle;
	[SerializeField]
	Text item1Params;

	[Header("Параметры 2")]
	[SerializeField]
	Text item2ParamsTitle;
	[SerializeField]
	Text item2Params;

	RectTransform rt;

	/// <summary>
	/// compareTovar is stored as the right item even when the method returns early, so a later
	/// UpdateComparedItem1 can still pick it up. It renders only when a left table exists and both
	/// items share type and small-slot flag.
	/// </summary>
	public void ShowItem2Info(Tovar compareTovar, CompareItem.ItemHolder itemHolder = CompareItem.ItemHolder.Equipped)
	{
		item2Tovar = compareTovar;

		if (item1parameters == null)
			return;

		if (item1Tovar == null)
			return;

		if (item1Tovar._Type != compareTovar._Type || item1Tovar.IsSmallSlotPerk != compareTovar.IsSmallSlotPerk)
			return;

		item2Name.text = H_Localization.GetTextLang(compareTovar._ID);

		item2Description.text = H_Localization.GetTextLang(compareTovar._Desc);
		
		// Every table from GenerateDescription has the same key set, so the item1parameters lookup
		// below always finds the tag.
		Dictionary<string, TovarParameter> parameters = GenerateDescription(compareTovar);

		item2ParamsTitle.text = "";
		item2Params.text = "";

		// The left column is rebuilt as well, because rows now appear whenever either item has a
		// nonzero value, not only when the left one does.
		item1ParamsTitle.text = "";
		item1Params.text = "";

		// Читать ключ - Тег, читать значение, значение описание со всеми свойствами
        foreach (KeyValuePair<string, TovarParameter> kvp in parameters)
        {
            string tag = kvp.Key;

            TovarParameter compareValue = kvp.Value;

            TovarParameter baseValue = item1parameters[tag];

            string color 
                = colorBase;

            // These are dictionary keys from GenerateDescription, and some keys differ from the
            // field they come from. A new lower-is-better stat must be listed here by its key.
            bool lowerIsBetter 
                = tag == "_Mass" 

                || tag == "_ParusOpening" 

                || tag == "_ReloadSpeed" 

                || tag == "_ShootZone_PrecisTime" 

                || tag == "_ArtefEnergyCost" 

                || tag == "_ArtefCulldown" 

                || tag == "_PrecissionOnUs" 

                || tag == "_ReqEffect_pars" 

                || tag == "_ReqEffect_case" 

                || tag == "_ScanSpeed"

                || tag == "_PriceBuy"
                ;

            // Matches both _PriceBuy and _Price; prices are still shown but never coloured.
            bool isPrice = tag.Contains("Price");

			int basevalue = baseValue.Value;
			int tovarvalue = compareValue.Value;

			// A title row is added when either side is nonzero; stats where both are zero are
			// skipped in all three columns.
			if (basevalue != 0 || tovarvalue != 0)
				item1ParamsTitle.text += baseValue.GetTitleString();

			if (basevalue != 0 && tovarvalue != 0)
			{
				if (basevalue == tovarvalue)
				{
					item1Params.text += baseValue.GetResultString();
                    item2Params.text += compareValue.GetResultString();
				}
				else
				{
					// Example: _Mass left 10, right 12 gives better = false, which lowerIsBetter
					// flips to true, so the left value gets colorGreen and the right stays plain.
					bool better = (basevalue > tovarvalue);

					if (lowerIsBetter)
						better = !better;

					if (isPrice)
						color = colorBase;
					else
						color = better ? colorGreen : colorBase;
                    item1Params.text += baseValue.GetResultString(color);

					if (isPrice)
						color = colorBase;
					else
						color = better ? colorBase : colorGreen;
					item2Params.text += compareValue.GetResultString(color);
                }
			}
			else if (compareValue.Value == 0 && baseValue.Value != 0)
			{
				// Only the left item has this stat, so the right column gets a dash placeholder.
				// The left value gets colorRed if the stat is lower-is-better or the value is
				// negative, colorGreen otherwise.
				item2Params.text += " - \n";
				color = (lowerIsBetter || baseValue.Value < 0) ? colorRed : colorGreen;
				item1Params.text += baseValue.GetResultString(color);
			}
			else if (baseValue.Value == 0 && compareValue.Value != 0)
			{
				// Mirror case: only the right item has the stat, and the same red/green rule
				// applies to its value.
				item1Params.text += " - \n";
				color = (lowerIsBetter || compareValue.Value < 0) ? colorRed : colorGreen;
				item2Params.text += compareValue.GetResultString(color);
			}
        }

        // Sets the right item's location label; any other holder value leaves the previous label
        // unchanged.
        switch (itemHolder)
        {
            case CompareItem.ItemHolder.Trum:
                item2Hold.text = "(" + H_Localization.GetTextLang("conf_title_5") + ")";
                break;
            case CompareItem.ItemHolder.Equipped:
                item2Hold.text = "(" + H_Localization.GetTextLang("equipment") + ")";
                break;
            case CompareItem.ItemHolder.Store:
                item2Hold.text = "(" + H_Localization.GetTextLang("conf_title_6") + ")";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Destroys any existing marker of the same side first, so at most one left and one right
    /// marker exist at a time. The new sign sits at the parent's anchor and is sized 36 by 36.
    /// </summary>
    public void AddCompareSign(Transform parent, SignType type)
    {
        GameObject signObj = Instantiate<GameObject>(compareSignPrefab, parent, false);
        RectTransform signRectTransform = signObj.GetComponent<RectTransform>();
        Image image = signObj.GetComponent<Image>();

        signRectTransform.anchoredPosition = new Vector2(0, 0);
        signRectTransform.sizeDelta = new Vector2(36, 36);

        switch (type)
        {
            case SignType.LeftSign:
				Destroy(leftSign);
                image.color = leftSignColor;
                leftSign = signObj;
                break;
            case SignType.RightSign:
				Destroy(rightSign);
                image.color = rightSignColor;
                rightSign = signObj;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies the marker tints, empties both columns and sizes the panel for its layout. It then
    /// parks the panel off-screen and deactivates it until ButtonClick opens it.
    /// </summary>
    private void Start()
    {
        // Установка цветов стрелок
        if(leftSignPanel != null)
            leftSignPanel.color = leftSignColor;

        if (rightSignPanel != null)
            rightSignPanel.color = rightSignColor;

        ClearItem1();

        ClearItem2();

        rt = GetComponent<RectTransform>();
		if(isEquipComparePanel)
		{
			// изменение размеров панели
			RectTransform hideRT = hideGameObject.GetComponent<RectTransform>();

			// Equip mode: the panel is twice as wide as the panel it covers.
			rt.sizeDelta = new Vector2(hideRT.sizeDelta.x * 2, rt.sizeDelta.y);
		}
		else
		{
			aboardTitle.text = H_Localization.GetTextLang("aboard");
			// Shop mode: width matches the sell window, and the hidden position is one panel width
			// to the right.
			rt.sizeDelta = new Vector2(sellWindowRT.sizeDelta.x, rt.sizeDelta.y);

			posMin = 3;
			posMax = rt.sizeDelta.x;
		}

		// Deactivating here also runs OnDisable, which in shop mode resets the position, stops
		// coroutines and removes both markers.
		rt.anchoredPosition = new Vector2(posMax, rt.anchoredPosition.y);
		gameObject.SetActive(false);

		if (!isEquipComparePanel)
		{
			RefreshItems();
		}
	}

	/// <summary>
	/// Runs when ButtonClick activates the panel. Equip mode hides the equipment panel it covers;
	/// shop mode rebuilds the list from the current shop selection.
	/// </summary>
	private void OnEnable()
	{
		if(isEquipComparePanel)
		{
			// hide panel
			if(hideGameObject.activeSelf == true)
			{
				hideGameObject.SetActive(false);
				isHided = true;
			}
		}
		else
		{
			RefreshItems();
		}
	}

	/// <summary>
	/// Reverses OnEnable, then clears the click lock and both markers, so a panel disabled
	/// mid-slide can be opened again.
	/// </summary>
	private void OnDisable()
	{
		if(isEquipComparePanel)
		{
			// show panel
			if(isHided == true)
			{
				isHided = false;
				hideGameObject.SetActive(true);
			}
		}
		else
		{
            rt.anchoredPosition = new Vector2(posMax, rt.anchoredPosition.y);
            gameObject.SetActive(false);
            StopAllCoroutines();
		}

		clickProgress = false;
		Destroy(leftSign);
		Destroy(rightSign);
    }

	bool clickProgress = false;

	/// <summary>
	/// Ignores clicks while a slide runs; clickProgress is cleared at the end of MovePanel or in
	/// OnDisable.
	/// </summary>
	public void ButtonClick()
	{
		if(!clickProgress)
		{
			clickProgress = true;

			if(gameObject.activeSelf == false)
			{
				// Activation runs OnEnable first; the panel is then snapped to the hidden x before
				// sliding in.
				gameObject.SetActive(true);

				rt.anchoredPosition = new Vector2(posMax, rt.anchoredPosition.y);


                StartCoroutine(MovePanel());
			}
			else
			{
				// две вариации
				rt.anchoredPosition = new Vector2(posMin, rt.anchoredPosition.y);
				StartCoroutine(MovePanel(false));
			}
		}
    }

	/// <summary>
	/// Moves moveSpeed times the frame time on each frame. At 1500 and 60 fps that is 25 units a
	/// frame, so equip mode's 640 to 0 takes about 26 frames.
	/// </summary>
	IEnumerator MovePanel(bool show = true)
	{
		if(show)
		{
			while(rt.anchoredPosition.x > posMin)
			{
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - moveSpeed * Time.deltaTime, rt.anchoredPosition.y);
    	        yield return null;
			}
			// The last step can pass posMin, so x is clamped to it.
			if(rt.anchoredPosition.x < posMin)
			{
				rt.anchoredPosition = new Vector2(posMin, rt.anchoredPosition.y);
			}
		}

        if(!show)
        {
            while (rt.anchoredPosition.x < posMax)
            {
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + moveSpeed * Time.deltaTime, rt.anchoredPosition.y);
                yield return null;
            }

            // Hiding ends by deactivating the panel, which runs OnDisable.
            gameObject.SetActive(false);
        }

        clickProgress = false;
	}

    void DisableSelector()
    {
		Log.OutDebug("Disable Selector");
		if (selectorObject != null) 
			selectorObject.SetActive(false);
    }

    /// <summary>
    /// Child 0 is the template that AddItem clones, so it is kept. Destroy is deferred to the end
    /// of the frame, so childCount and the indexes stay stable during the loop.
    /// </summary>
    void ClearItemList()
    {
        Transform mainArray = compareList.transform;
        if (mainArray.childCount > 1)
        {
            for (int i = 0; i < mainArray.childCount; i++)
            {
				if (i != 0)
				{
                    Destroy(mainArray.GetChild(i).gameObject);
				}
            }
        }
    }

    /// <summary>
    /// Takes the first row of the shop list whose first child is active as the selection, handles
    /// it for the current list type and returns. It does nothing while the panel is inactive.
    /// </summary>
    public void RefreshItems()
    {
        if (gameObject.activeSelf == false)
            return;

        item2Name.text = "";

        Transform itemsArray;

        itemsArray = shopItemsList.transform;

        for (int i = 0; i < itemsArray.childCount; i++)
        {
			Transform item = itemsArray.GetChild(i);

			if (!item.GetChild(0).gameObject.activeSelf)
			{
				continue;
			}

			PredlogItem predlogItem = item.GetComponent<PredlogItem>();
            if (predlogItem != null)
            {
                int tovarPossition = predlogItem.MyIndex_Slot;

                // Shop in town: successive selections alternate between setting the left item and,
                // when compatible, the right item.
                if (ConfigPanel.LAST_ListStore && Events.InTown)
                {
                    if (secondSelectedInShop)
                    {
                        // After a comparison, the next selection becomes the new left item and the
                        // right marker is removed.
                        secondSelectedInShop = false;
                        // обновить первый предмет
                        Destroy(rightSign);

                        // второй item выбран
                        // присвоить его первому
                        if (tovarPossition >= 0 && tovarPossition < Events.InTown_sale_list.Length)
                        {
                            Tovar compareTovar1 = Events.InTown_sale_list[tovarPossition];

                            // обновить левый знак
                            AddCompareSign(item.transform, SignType.LeftSign);

                            ClearItemList();
                            FillListByTovar(compareTovar1);

                            return;
                        }
                    }
                    else
                    {
                        if (tovarPossition >= 0 && tovarPossition < Events.InTown_sale_list.Length)
                        {
                            Tovar compareTovar1 = Events.InTown_sale_list[tovarPossition];

                            // A selection with the left item's type and small-slot flag that
                            // differs from it becomes the right item. Anything else replaces the
                            // left item and rebuilds the list.
                            if (item1Tovar != null && compareTovar1._Type == item1Tovar._Type && compareTovar1.IsSmallSlotPerk == item1Tovar.IsSmallSlotPerk && compareTovar1 != item1Tovar)
                            {
                                secondSelectedInShop = true;
                                // сравнение

                                // обновить правый знак
                                AddCompareSign(item.transform, SignType.RightSign);

                                ShowItem2Info(compareTovar1, CompareItem.ItemHolder.Store);
								DisableSelector();
                            }
                            else
                            {
                                // обновить левый знак
                                AddCompareSign(item.transform, SignType.LeftSign);

                                ClearItemList();
                                FillListByTovar(compareTovar1);
                            }
							return;
                        }
                    }
                }
                else if(ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
                {
                    ConfigPanel cp = ConfigPanel.Singleton;
                    SaveDataProfile sdp = cp.Profile;
                    // Maps the list slot to a catalog index through the profile; a negative index
                    // leaves this row unhandled, and the scan goes on.
                    int tovarIndex = (int)sdp.itemProduct[tovarPossition];

                    if (tovarIndex >= 0)
                    {
                        Tovar t1 = cp.TowarListLoad.Tovars[tovarIndex];

                        AddCompareSign(item.transform, SignType.LeftSign);

                        ClearItemList();
                        FillListByTovar(t1);

                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one TovarParameter per stat, keyed by tag, with a fixed key set so any two returned
    /// tables can be compared row by row. havePlus is true for perk-slot items and for types other
    /// than the four listed, and most stats use it. Loot search always passes true; mass and both
    /// prices pass false.
    /// </summary>
    Dictionary<string, TovarParameter> GenerateDescription(Tovar tovar)
    {
        Dictionary<string, TovarParameter> dict = new Dictionary<string, TovarParameter>();
        Dictionary<string, TovarParameter> dict2 = new Dictionary<string, TovarParameter>();

        bool havePlus = tovar._PerkSlotCategory != 0 || (tovar._Type != AWE_global.SlotType.SHIP && tovar._Type != AWE_global.SlotType.Canonballs && tovar._Type != AWE_global.SlotType.Artefact && tovar._Type != AWE_global.SlotType.Zoom);

        AddParameter(ref dict, tovar._Speed,                           "_Speed", "",                       havePlus);

        AddParameter(ref dict, tovar._Maneur,                          "_Maneur", "",                      havePlus);

        AddParameter(ref dict, tovar._ParusOpening,                    "_ParusOpening", "",                havePlus);

        AddParameter(ref dict, tovar._TrumExtension,                   "_TrumExtension", "",               havePlus);

        AddParameter(ref dict, tovar._LootSearching,                "_LootSearching", "%",                true);       

        AddParameter(ref dict, tovar._damage_case,                     "_damage_case", "",                 havePlus);

        AddParameter(ref dict, tovar._damage_parus,                    "_damage_parus", "",                havePlus);

        AddParameter(ref dict, tovar._damage_team,                     "_damage_team", "",                 havePlus);

        AddParameter(ref dict, tovar._ReloadSpeed,                     "_ReloadSpeed", H_Localization.GetTextLang("sec"),                  havePlus);

        AddParameter(ref dict, tovar._distance,                        "_distance", "",                    havePlus);

        AddParameter(ref dict, tovar._CanonsShootCount,                "_CanonsShootCount", "",            havePlus);

        // _ShootZone_Wide -------------------------------------------------------------------
        AddParameter(ref dict2, tovar._Rotate_limit,                   "_Rotate_limit", "",                havePlus);

        AddParameter(ref dict2, tovar._Rotate_speed,                   "_Rotate_speed", "",                havePlus, true);       

        AddParameter(ref dict, tovar._ShootZone_Wide,                  "_ShootZone_Wide", "",              havePlus, true);

		// The key differs from the field name; ShowItem2Info and its lowerIsBetter list work with
		// the key.
		AddParameter(ref dict, tovar._Precision,                       "_Shoot_Precis", "%",                havePlus);

        AddParameter(ref dict, tovar._ShootZone_PrecisTime,            "_ShootZone_PrecisTime", H_Localization.GetTextLang("sec"), havePlus, true);
        
        AddParameter(ref dict, tovar._AbordDmg_shoot,                  "_AbordReload", "",                 havePlus);

        AddParameter(ref dict, tovar._AbordDamage_min,                 "_AbordDamage_min", "",             havePlus);

        AddParameter(ref dict, tovar._AbordDamage_max,                 "_AbordDamage_max", "",             havePlus);

        AddParameter(ref dict, tovar._TeamXP,                          "_TeamXP", "",                      havePlus);

		AddParameter(ref dict, tovar._ParuHP,                          "_ParuHP", "",                      havePlus);

        AddParameter(ref dict, tovar._TeamHP,                          "_TeamHP", "",                      havePlus);

        AddParameter(ref dict, tovar._CaseHP,                          "_CaseHP", "",                      havePlus);

        AddParameter(ref dict, tovar._Def_pars,                        "_Def_pars", "",                    havePlus);

        AddParameter(ref dict, tovar._Def_team,                        "_Def_team", "",                    havePlus);

        AddParameter(ref dict, tovar._Def_case,                        "_Def_case", "",                    havePlus);

        AddParameter(ref dict, tovar._RepairCase,                      "_RepairCase", "",                  havePlus);

        AddParameter(ref dict, tovar._RepairPars,                      "_RepairPars", "",                  havePlus);

        AddParameter(ref dict, tovar._TeamMAX,                         "_TeamMAX", "",                     havePlus);
        
        AddParameter(ref dict, tovar._ArtefEnergyCost,                 "_ArtefEnergyCost", "",             havePlus);

        AddParameter(ref dict, tovar._ArtefMagicMax,                   "_ArtefMagicMax", "",               havePlus);

        AddParameter(ref dict, tovar._ArtefMagicPow,                   "_ArtefMagicRes", "%",               havePlus);

        AddParameter(ref dict, tovar._ArtefCulldown,                   "_ArtefCulldown", H_Localization.GetTextLang("sec"),                havePlus, true);

        AddParameter(ref dict2, tovar._PrecissionOnUs,                 "_PrecissionOnUs", "%",                 havePlus);       

        AddParameter(ref dict2, tovar._ReqEffect_pars,                 "_ReqEffect_pars", "",              havePlus);

        AddParameter(ref dict2, tovar._ReqEffect_case,                 "_ReqEffect_case", "",              havePlus);

        AddParameter(ref dict, tovar._Zoom,                            "_Zoom", "x",                       havePlus);

        AddParameter(ref dict, tovar._ScanSpeed,                       "_ScanSpeed", H_Localization.GetTextLang("sec"),                      havePlus, true);

        // Mass never gets a plus sign and is the only stat passing both small-number flags.
        AddParameter(ref dict, tovar._Mass,                            "_Mass", "",                        false, true, true);

        // The buy price is stored under _PriceBuy and the sell price under _Price. Both keys
        // contain Price, so neither is coloured in a comparison.
        AddParameter(ref dict, tovar._Price.Get(),                     "_PriceBuy", "",                    false);

        AddParameter(ref dict, tovar._Price_SELL.Get(),                "_Price", "",                       false);

        return dict;
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each tag may appear only once per table.
    /// </summary>
    void AddParameter(ref Dictionary<string, TovarParameter> strDict, int value, string lang, string ending, bool havePlus = true, bool smallNumber = false, bool verySmallNumber = false)
    {
        TovarParameter param = new TovarParameter(value, lang, ending, havePlus, smallNumber, verySmallNumber);

        strDict.Add(lang, param);
    }

    /// <summary>
    /// Sets the left item, clears the right column and fills the left column. It then either
    /// re-renders a kept right item or lists only the left item's stats.
    /// </summary>
    public void UpdateComparedItem1(Tovar tovar)
    {
		item1Tovar = tovar;
        ClearItem2();

        // With null, only the name and description are cleared; item1parameters keeps its previous
        // table.
        if(tovar == null)
        {
            item1Name.text = "";
            item1Description.text = "";
            return;
        }

		item1Name.text = H_Localization.GetTextLang(tovar._ID);
		item1Description.text = H_Localization.GetTextLang(tovar._Desc);

		string hold = "";
		if(isEquipComparePanel)
		{
			hold = "(" + H_Localization.GetTextLang("conf_title_5") + ")";
		}
		else
		{
			// Location label by WindowType: 0 gives conf_title_5, 1 and 2 give conf_title_6, and
			// any other value gives no label.
			switch(UI_Hold.WindowType)
			{
				case 0:
					hold = "(" + H_Localization.GetTextLang("conf_title_5") + ")";
                    break;
				case 1:
					hold = "(" + H_Localization.GetTextLang("conf_title_6") + ")";
					break;
				case 2:
					hold = "(" + H_Localization.GetTextLang("conf_title_6") + ")";
					break;
				default:
					break;
			}
		}
		item1Hold.text = hold;

        item1parameters = GenerateDescription(tovar);

        item1ParamsTitle.text = "";
		item1Params.text = "";

		// A compatible right item is kept and ShowItem2Info draws both columns. An incompatible
		// one is dropped along with its marker.
		if(item2Tovar != null && item1Tovar != null)
		{
			if(item1Tovar._Type == item2Tovar._Type && item1Tovar.IsSmallSlotPerk == item2Tovar.IsSmallSlotPerk)
			{
				ShowItem2Info(item2Tovar, CompareItem.ItemHolder.Equipped);
				return;
			}
            else
            {
				item2Tovar = null;
				Destroy(rightSign);
            }
        }

        // The single-item view lists only nonzero stats.
        foreach (KeyValuePair<string, TovarParameter> kvp in item1parameters)
        {
            string tag = kvp.Key;
			TovarParameter baseValue = kvp.Value;

            if(baseValue.Value != 0)
            {
                item1Params.text += baseValue.GetResultString();

				item1ParamsTitle.text += (baseValue.GetTitleString());
            }
        }
    }

    void ClearItem2()
	{
        item2Hold.text = "";
        item2Params.text = "";
		item2ParamsTitle.text = "";
		item2Description.text = "";
		item2Name.text = "";
	}

	void ClearItem1()
    {
        item1Hold.text = "";
        item1Params.text = "";
        item1ParamsTitle.text = "";
		item1Description.text = "";
        item1Name.text = "";
    }

	/// <summary>
	/// Sets tovar as the left item, then lists comparable items: same type, not Fraction, flagged
	/// IsCompareItem, with the same small-slot flag. Equipped items come first, then unequipped
	/// copies from the profile, and the first entry is auto-selected.
	/// </summary>
	void FillListByTovar(Tovar tovar)
	{
        UpdateComparedItem1(tovar);

		AWE_global.SlotType tipPoverki = tovar._Type;

		string[] curDescTowar = ConfigPanel.Singleton.GenerateDescription(
			T: tovar, 
			name: true, 
			desc: true, 
			Movement: true, 
			ShootParam: true,
			TelegraphParam: true,
			TeamAbordageInfo: true,
			DefenceInfo: true,
			TeamCountParams: true,
			ArtefactInfo: true,
			ShipParams: true,
			Effectivity: true,
			Zoom: true,
			mass: true
		).Split('\n');

		SaveDataProfile sdp = SavesManager.Profile;
		ConfigPanel cp = ConfigPanel.Singleton;

		GameObject firstItem = null;

		// Each slot holds an item entry index or -1 for empty; itemProduct maps that entry to a
		// catalog index, where negative means none.
		for (int i = 0; i < sdp.allSlotsEqIndx.Length; i++)
		{
			Tovar t = null;
            int equippedItemIndex = sdp.allSlotsEqIndx[i].Get();


            if (equippedItemIndex != -1 && (int)sdp.itemProduct[equippedItemIndex] >= 0)
			{
				t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)sdp.itemProduct[equippedItemIndex]];

				if (t != null)
				{
					if (t.IsCompareItem && t._Type == tipPoverki && t._Type != AWE_global.SlotType.Fraction)
					{
						bool isSmall = t.IsSmallSlotPerk;
						if (tovar.IsSmallSlotPerk == isSmall)
						{
							var item = AddItem(t, CompareItem.ItemHolder.Equipped);

							// первый предмет в списке
							if (firstItem == null)
								firstItem = item;
						}
					}
				}
			}
		}

        // Only entries whose itemWhere is 0 are scanned here.
        for (int i = 0; i < sdp.itemWhere.Length; i++)
        {
            if ((int)sdp.itemWhere[i] == 0)
            {
                List<Tovar> list = cp.TowarListLoad.Tovars;

                if ((int)sdp.itemProduct[i] >= 0)
                {
                    Tovar t = list[(int)sdp.itemProduct[i]];
					
                    if (t.IsCompareItem && t._Type == tipPoverki && t._Type != AWE_global.SlotType.Fraction)
                    {
                        bool isSmall = t.IsSmallSlotPerk;

						// Counts copies not held in slots. Example: itemCount 2 with one slot
						// pointing at entry i gives freeCount 1, so the entry is listed; 1 of 1
						// equipped gives 0, and it is skipped.
						int freeCount = (int)sdp.itemCount[i];

                        for (int j = 0; j < cp.AllSlots_New.Length; j++)
                        {
                            int equippedItemIndex = sdp.allSlotsEqIndx[j].Get();
                            if (equippedItemIndex != -1 && list[(int)sdp.itemProduct[(int)(sdp.allSlotsEqIndx[j])]] == t && equippedItemIndex == i)
                                freeCount--;
                        }

                        if (freeCount > 0)
                        {
                            if (tovar.IsSmallSlotPerk == isSmall)
                            {
								// With WindowType 0 the left item itself is left out of the list;
								// other window types include it.
								if(UI_Hold.WindowType == 0)
								{
									if (!t.Equals(tovar))
									{
										var item = AddItem(t, CompareItem.ItemHolder.Trum);

										// первый предмет в списке
										if (firstItem == null)
											firstItem = item;
									}
								}
								else
								{
									var item = AddItem(t, CompareItem.ItemHolder.Trum);

									// первый предмет в списке
									if (firstItem == null)
										firstItem = item;
								}
                            }          
                        }          
                    }
                }
            }
        }

		// авто выбор первого в списке
		if (firstItem != null) 
		{
			// Invoke calls SelectItem by name after 0.01 s, so the method on CompareItem must keep
			// that exact name.
			firstItem.GetComponent<CompareItem>().Invoke("SelectItem", 0.01f);
        }
    }

	// t Товар tovar
    GameObject AddItem(Tovar t, CompareItem.ItemHolder itemHolder)
    {
        // Clones the template at child 0 of the list; child 1 of the clone is its icon. The clone
        // takes the template's active state, so it is activated only after setup.
        GameObject newItemObj = Instantiate(compareList.transform.GetChild(0).gameObject);
        newItemObj.transform.SetParent(compareList.transform);
        newItemObj.GetComponent<SmallItemImageSetup>().compareTovar = t;

        // установка информации о предмете
        CompareItem itemCI = newItemObj.GetComponent<CompareItem>();
        if (itemCI != null)
        {
            itemCI.itemHolder = itemHolder;
        }

        // установка иконки предмета
        Image iconImage = newItemObj.transform.GetChild(1).GetComponent<Image>();
        if (iconImage != null)
        {
            iconImage.sprite = ConfigPanel.GetIconTovar(t);
        }

        newItemObj.SetActive(true);

		// The current right item gets the right marker and its frame, so a rebuilt list still
		// shows the active comparison.
		if(t == item2Tovar)
		{
			AddCompareSign(newItemObj.transform, SignType.RightSign);
			newItemObj.transform.GetChild(0).gameObject.SetActive(true); // выделить предмет рамкой
        }

        return newItemObj;
    }
}
