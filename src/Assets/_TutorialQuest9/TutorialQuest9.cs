/*
 * Runs the trader tutorial in the phase stored in questPhase. The two offer phases cover the
 * screen, open the map and show an offer window that ends the quest when closed. The two waiting
 * phases hook a one-time listener on the buy or sell button and price the quest goods. While the
 * player is in town, LateUpdate highlights the goods in the market or the hold. Leaving town steps
 * the event back and ends the quest.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial event 9. Introduction to Traders.
/// </summary>
public class TutorialQuest9 : AbstractQuest
{
    public enum QuestPhase 
    {
        ShowLowOffer,
        WaitForPlayerBuyGoods,
        ShowHighOffer,
        WaitForPlayerSellGoods,
        None
    }
    public QuestPhase questPhase = QuestPhase.ShowLowOffer;

    [SerializeField]
    private Material shopHighlightMaterial;

    public Sprite lowOfferImage;
    public Sprite highOfferImage;

    /// <summary>
    /// Buy and sell prices given to the quest goods while they are meant to be traded; SetItemPrice
    /// sets both to zero otherwise.
    /// </summary>
    public const int QUEST_ITEM_PRICE = 50;
    public const int QUEST_ITEM_SELL_PRICE = 42;

    private HighlightInterface highlight;
    private M_Event_ResultWin ev_result;

    /// <summary>
    /// The one button and handler currently hooked, kept so the handler can be removed later.
    /// </summary>
    private Button listening_button;
    private UnityEngine.Events.UnityAction listening_button_action;

    /// <summary>
    /// Non-null while a highlight copy exists, which stops InTownLogic from making another.
    /// </summary>
    private GameObject highLightObjectCopy;

    private Tovar questItem;
    /// <summary>
    /// Searches the hold again on every read; null when the player holds none of the goods.
    /// </summary>
    private Tovar questItemInTrum => FindItemInTrum();

    private Button BtnBuy => NEW_UI_aditional.singletne.FF_BuySimple.GetComponent<Button>();
    private Button BtnSell => NEW_UI_aditional.singletne.FF_Sell.GetComponent<Button>();

    public override void Launch()
    {
        // Paired with the Unsubsribe call in OnDestroy.
        InGameEventManager.Subsribe(InGameEvents.OnResetProgress, OnResetProgress);
        isLockedIntestitialAdsInTutorial = true;
        ev_result = M_Event_ResultWin.singletone;
        highlight = NEW_UI_aditional.singletne.highlightInterface;

        questItem = TowarListLoad.singletone.Tovars.Find(t => t._ID == "t_unique_goods");

        switch (questPhase)
        {
            case QuestPhase.ShowLowOffer:
                // The map and offer window open from the black screen callback, which hides the
                // screen when done.
                H_blackScreen.ShowBlackScreen(() => 
                {
                    OpenMapAndShowOffer(true);
                });
                break;
            
            case QuestPhase.ShowHighOffer:
                H_blackScreen.ShowBlackScreen(() =>
                {
                    OpenMapAndShowOffer(false);
                });
                break;
            
            case QuestPhase.WaitForPlayerBuyGoods:
                // Hooks the buy check and adds the goods to the town stock at the quest price.
                AddListenerOneTime(BtnBuy, CheckIfItemBought);
                AddQuestItemToTown();
                break;
            
            case QuestPhase.WaitForPlayerSellGoods:
                AddListenerOneTime(BtnSell, CheckIfItemSold);
                // Gives the held goods quest pricing so they can be sold for 42.
                SetItemPrice(true, questItemInTrum);
                break;
        }
    }

    private void OpenMapAndShowOffer(bool lowOffer) 
    {
        ConfigPanel.Singleton.Call_BACK_All();
        NewGlobalMap.singletone.ShowMap(true);
        // Each phase has an offer text and a task text; its image goes with the first page only.
        string[] texts = lowOffer ? new[] { "t_quest_9_low_offer", "t_quest_9_task_buy" }
            : new[] { "t_quest_9_high_offer", "t_quest_9_task_sell" };
        Sprite[] sprites = lowOffer ? new[] { lowOfferImage, null } : new[] { highOfferImage, null };

        ev_result.ShowTutorialTextWindowMobile("", texts, sprites, "", currentEvent.NAME, 
            () => { EndQuest(); });
        NewGlobalMap.singletone.FindDiscountAndMove(lowOffer);
        // The low offer logs "01_t_quest_9_low_offer" and the high offer logs
        // "03_t_quest_9_high_offer".
        string numStep = lowOffer ? "01_" : "03_";
        Analytics.singletone.EventQuestStepComplete("t_quest_9", numStep + texts[0]);

        H_blackScreen.HideBlackScreen();
    }

    private void LateUpdate()
    {
        // Only the two waiting phases need work every frame.
        switch (questPhase)
        {
            case QuestPhase.WaitForPlayerBuyGoods:
            case QuestPhase.WaitForPlayerSellGoods:
                InTownLogic();
                break;
        }
    }

    private RectTransform FindQuestItemInMarket() 
    {
        // Returns the market row whose slot index equals the goods' position in the town sale
        // list, or null.
        for (int i = 0; i < Events.InTown_sale_list.Length; i++)
        {
            if (Events.InTown_sale_list[i] == questItem)
            {
                return FindItemToHighlight(i);
            }
        }
        return null;
    }

    private RectTransform FindQuestItemInTrum() 
    {
        SaveDataProfile profile = SavesManager.Profile;

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            // An entry counts only if it is in the hold, has a product and has a positive count.
            if (profile.itemWhere[i] == DataSaveItemWhere.TRUM && profile.itemProduct[i] >= 0 && profile.itemCount[i] > 0)
            {
                if (ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[i]] == questItem)
                {
                    return FindItemToHighlight(i);
                }
            }
        }
        return null;
    }

    private Tovar FindItemInTrum()
    {
        SaveDataProfile profile = SavesManager.Profile;

        for (int i = 0; i < profile.itemWhere.Length; i++)
        {
            if (profile.itemWhere[i] == DataSaveItemWhere.TRUM && profile.itemProduct[i] >= 0 && profile.itemCount[i] > 0)
            {
                Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[i]];
                if (t == questItem)
                {
                    return t;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Runs after each buy click but acts only once the goods appear in the hold. It then zeroes
    /// their price, removes them from town stock, unhooks itself and advances the event.
    /// </summary>
    private void CheckIfItemBought() 
    {
        if (FindItemInTrum() != null)
        {
            Analytics.singletone.EventQuestStepComplete("t_quest_9", "02_ItemBought");

            SetItemPrice(false, questItemInTrum);
            RemoveQuestItemFromTown();
            RemoveListenerOneTime();

            EndQuest();
            IncreaseEventStep();
        }
    }

    private void CheckIfItemSold()
    {
        // Counts as sold once no hold entry with a positive count holds the goods.
        if (FindItemInTrum() == null)
        {
            Analytics.singletone.EventQuestStepComplete("t_quest_9", "04_ItemSold");

            ConfigPanel.Singleton.Call_BACK_All();
            RemoveListenerOneTime();
            questPhase = QuestPhase.None;
            NewGlobalMap.singletone.SetTestDiscountOnMove(false, false);
            ShowRewardWindow(); 
        }
    }


    private RectTransform FindItemToHighlight(int index) 
    {
        // Matches rows by MyIndex_Slot, so the index must be the one that list uses: the sale-list
        // index for the market, or the profile item index for the hold.
        foreach (RectTransform t in ConfigPanel.Singleton.ItemsPredlog_LIST) 
        {
            if (t.GetComponent<PredlogItem>() != null 
                && t.GetComponent<PredlogItem>().MyIndex_Slot == index)
            {
                return t;
            }
        }
        return null;
    }

    private void SetHighlight(RectTransform itemToHighlight) 
    {
        if (itemToHighlight != null)
        {
            // The copy is parented under the row. When the row is destroyed the copy goes with it,
            // the field compares equal to null, and a later frame highlights again.
            highLightObjectCopy = Instantiate(highlight.gameObject);
            highLightObjectCopy.transform.parent = itemToHighlight;
            highLightObjectCopy.GetComponent<HighlightInterface>().Set(true, itemToHighlight, false, 1f);
        }
    }

    private void InTownLogic() 
    {
        // Leaving town rolls the quest back instead of going on.
        if (!Events.InTown)
        {
            SetPreviousQuestStep();
            return;
        }

        switch (questPhase) 
        {
            case QuestPhase.WaitForPlayerBuyGoods:
                // Highlights only while the market list is shown and no copy exists yet.
                if (ConfigPanel.LAST_ListStore && highLightObjectCopy == null)
                {
                    SetHighlight(FindQuestItemInMarket());
                }
                break;

            case QuestPhase.WaitForPlayerSellGoods:
                if (ConfigPanel.LAST_ListTrum && highLightObjectCopy == null) 
                {
                    SetHighlight(FindQuestItemInTrum());
                }
                break;
        }
    }

    protected override void OnResetProgress(object obj) 
    {
        EndQuest();
    }

    private void OnDestroy()
    {
        isLockedIntestitialAdsInTutorial = false;
        RemoveListenerOneTime();
        InGameEventManager.Unsubsribe(InGameEvents.OnResetProgress, OnResetProgress);
    }

    private void SetItemPrice(bool forSell, Tovar tovar) 
    {
        if (tovar != null)
        {
            // forSell true gives 50 to buy and 42 to sell; false sets both to 0.
            tovar._Price = (int_z)(forSell ? QUEST_ITEM_PRICE : 0);
            tovar._Price_SELL = (int_z)(forSell ? QUEST_ITEM_SELL_PRICE : 0);
        }
    }

    private void RemoveQuestItemFromTown() 
    {
        // Removes the goods from the first town entry's stock, rebuilds the sale list from that
        // stock and redraws the market with the last filter.
        if (Events.Town_Event.SCR[0].param_tovar.Contains(questItem)) 
        {
            Events.Town_Event.SCR[0].param_tovar.Remove(questItem);
        }
        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
        ConfigPanel.Singleton.Show_MARKET_TOWAR((int)ConfigPanel.LAST_ListFilter);
    }

    private void AddQuestItemToTown() 
    {
        SetItemPrice(true, questItem);
        // The Contains check keeps the goods from being listed twice.
        if (!Events.Town_Event.SCR[0].param_tovar.Contains(questItem))
        {
            Events.Town_Event.SCR[0].param_tovar.Add(questItem);
        }
        Events.InTown_sale_list = Events.Town_Event.SCR[0].param_tovar.ToArray();
    }

    private void AddListenerOneTime(Button btn, UnityEngine.Events.UnityAction myAction) 
    {
        listening_button = btn;
        listening_button_action = myAction;
        // Stores the button and handler so that RemoveListenerOneTime can unhook exactly this
        // handler.
        btn.onClick.AddListener(listening_button_action);
    }

    private void RemoveListenerOneTime() 
    {
        // Does nothing when no button is hooked, so calls after the first have no effect.
        if (listening_button != null)
        {
            listening_button.GetComponent<Button>().onClick.RemoveListener(listening_button_action);
            listening_button = null;
            listening_button_action = null;
        }
    }

    private void SetPreviousQuestStep() //Restore a lost info window in town/trum
    {
        // Moves the event counter back by two, unhooks the button, clears the held goods' price
        // and ends the quest.
        currentEvent.EXE -= 2;
        RemoveListenerOneTime();
        SetItemPrice(false, questItemInTrum);
        EndQuest();
    }
}
