// The town screens of the game scene: the town panel, the market, hold and storage, the shipyard.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // The town HUD (TownPanel, closed at start): offers, letters, town buttons and the town's items (TownInfoItems hides itself in Awake).
    static void WireTown(NEW_UI_aditional ui, ConfigPanel config)
    {
        // FindObjectOfType with includeInactive finds the panel that Build created among the
        // managers; SetParent with false keeps its local position, rotation and scale under the
        // HUD object.
        GameObject town = Find<TownPanel>().gameObject;
        town.transform.SetParent(ui.transform, false);
        // The offers panel's Output text goes to config before the panel is hidden, so config
        // holds the text while the panel is closed.
        GameObject offers = Scenes.Child(town, "Offers", typeof(Image));
        config.OffersOutput = UiText(offers, "Output");
        offers.SetActive(false);
        config.Twn_Btn_MAIL = UiButton(town, "Twn_Btn_MAIL", config.Call_MAIL).gameObject;
        config.Twn_Btn_MAIL_TownVisit = UiButton(town, "Twn_Btn_MAIL_TownVisit", config.Call_MAIL_townVisit).gameObject;
        // The quest button opens QWEST_window through CallWindow, and the counter badge is built
        // on that button and starts hidden.
        config.AvailableQwestsCounter = UiBadge(UiButton(town, "QwestButton", Find<QWEST_window>().CallWindow).gameObject, "AvailableQwestsCounter");
        config.AvailableQwestsCounter.gameObject.SetActive(false);
        // The upgrade, back and shop-part buttons get no click listener here, and each is hidden
        // before SceneFile.Set hands it to config under the given name.
        GameObject upgrade = UiButton(town, "TownUpgradeBtn").gameObject;
        upgrade.SetActive(false);
        SceneFile.Set(config, "townUpgradeBtn", upgrade);
        GameObject upgradeBack = UiButton(town, "TownUpgradeBtnBack").gameObject;
        upgradeBack.SetActive(false);
        SceneFile.Set(config, "townUpgradeBtnBack", upgradeBack);
        GameObject buyPart = UiButton(town, "BuyShopPartButton").gameObject;
        buyPart.SetActive(false);
        SceneFile.Set(config, "buyShopPartButton", buyPart);
        // The HUD gets its reference first, and the panel is deactivated only after all its
        // children exist.
        ui.UI_town = town;
        town.SetActive(false);

        // The items view moves under the HUD too, but it is not deactivated in this method.
        TownInfoItems items = Find<TownInfoItems>();
        items.transform.SetParent(ui.transform, false);
        SceneFile.Set(items, "itemsParent", Scenes.Child(items.gameObject, "Items").transform);
        SceneFile.Set(items, "caption", UiText(items.gameObject, "Caption"));
        UiButton(items.gameObject, "Bg", items.BgOnPointerClick);
        // The entry template comes from UiPrefab with an Image and an Icon child, and
        // TownInfoItems receives it as itemPrefab.
        GameObject townItem = UiPrefab("TownInfoItem", typeof(Image));
        Scenes.Child(townItem, "Icon", typeof(Image));
        SceneFile.Set(items, "itemPrefab", townItem);
        ui.townInfo = items.gameObject;
    }

    // The hold / market / storage window (UI_Hold, closed at start: its OnEnable acts on the open hold) and the trade panel
    // (UI_trum_storage_market), the object of Trum_managment_new: the game reads its active state as "the trade window is open".
    static void WireTrade(NEW_UI_aditional ui, ConfigPanel config)
    {
        // The trade panel is hidden right after it moves under the HUD, before its windows and
        // buttons are built inside it.
        Trum_managment_new trum = Find<Trum_managment_new>();
        GameObject trade = trum.gameObject;
        trum.transform.SetParent(ui.transform, false);
        trade.SetActive(false);
        trum.Storage = UiWindow(trum.gameObject, "Storage");
        trum.Market = UiWindow(trum.gameObject, "Market");
        trum.NoStoreText = UiWindow(trum.gameObject, "NoStoreText");
        // AllToStorage runs config.DropAllToStorage and AllToShip runs config.DropAllToTrum; trum
        // keeps only their GameObjects.
        trum.buttonAllToStorage = UiButton(trum.gameObject, "AllToStorage", config.DropAllToStorage).gameObject;
        trum.buttonAllToShip = UiButton(trum.gameObject, "AllToShip", config.DropAllToTrum).gameObject;
        // Eight hold categories, and each one gets the same listener with the argument 0.
        trum.Trum_Categories = UiCategories(trum.gameObject, "Trum", 8, false);
        // A tap on the hold's categories, the market or the storage opens that window (UI_Hold.WindowType 0, 1, 2).
        foreach (GameObject category in trum.Trum_Categories) category.GetComponent<Button>().onClick.AddPersistentListener<int>(ui.onHoldPointUP, 0);
        // The Button added here makes the whole window the tap target, and each listener stores
        // its fixed argument.
        trum.Market.AddComponent<Button>().onClick.AddPersistentListener<int>(ui.onHoldPointUP, 1);
        trum.Storage.AddComponent<Button>().onClick.AddPersistentListener<int>(ui.onHoldPointUP, 2);
        // Storage gets 8 categories and Market gets 11, each built inside its own window rather
        // than in the trade panel.
        trum.Storage_Categories = UiCategories(trum.Storage, "Storage", 8, false);
        trum.Market_Categories = UiCategories(trum.Market, "Market", 11, false);
        ui.UI_trum_storage_market = trade;

        // The hold window moves under the HUD while still active and is hidden only at the end of
        // this method.
        UI_Hold hold = Find<UI_Hold>();
        GameObject window = hold.gameObject;
        window.transform.SetParent(ui.transform, false);
        hold.WindowUpPanel = Scenes.Child(window, "WindowUpPanel", typeof(Image)).GetComponent<Image>();
        hold.ItemsPanel = Scenes.Child(window, "ItemsPanel", typeof(Image)).GetComponent<Image>();
        hold.WindowDownPanel = Scenes.Child(window, "WindowDownPanel", typeof(Image)).GetComponent<Image>();
        // ItemsPanel holds Scroll, which holds ItemList, and the ItemList grid also goes to the
        // hold as itemsGridLayoutGroup.
        GameObject scroll = Scenes.Child(hold.ItemsPanel.gameObject, "Scroll", typeof(ScrollRect));
        hold.ItemsScrollRect = scroll.GetComponent<ScrollRect>();
        hold.ItemList = Scenes.Child(scroll, "ItemList", typeof(GridLayoutGroup));
        SceneFile.Set(hold, "itemsGridLayoutGroup", hold.ItemList.GetComponent<GridLayoutGroup>());
        // This single Item is the list's template: it carries Hold_Item and PredlogItem together,
        // gets a Selection window and an Icon, and is hidden once it is wired.
        GameObject holdItem = Scenes.Child(hold.ItemList, "Item", typeof(Image), typeof(Button), typeof(Hold_Item), typeof(PredlogItem));
        UiWindow(holdItem, "Selection");
        Scenes.Child(holdItem, "Icon", typeof(Image));
        Hold_Item template = holdItem.GetComponent<Hold_Item>();
        template.itemAmountBG = Scenes.Child(holdItem, "AmountBG", typeof(Image));
        template.itemAmount = UiText(template.itemAmountBG, "Amount");
        // A tap on an item of the list selects it and shows it in the offer panel (UI_Hold.SelectNextTovar does the same).
        Button holdItemButton = holdItem.GetComponent<Button>();
        // Persistent listeners run in the order they were added, so SelectItem(false) runs before
        // PredlogItem.ClickOnMe on each tap.
        holdItemButton.onClick.AddPersistentListener<bool>(template.SelectItem, false);
        holdItemButton.onClick.AddPersistentListener(holdItem.GetComponent<PredlogItem>().ClickOnMe);
        holdItem.SetActive(false);
        // The hold uses config's ItemsPredlog_LIST object as its content list and builds none of
        // its own.
        hold.ContentList = config.ItemsPredlog_LIST.gameObject;

        // The category tabs: All, Cannons, Rigging, Artefacts, Equipment, Goods (UI_Hold.SelectCategory counts them from 1).
        hold.Trum_Categories = UiCategories(window, "Category", 6, true);
        // The tab at index i passes i + 1, so All (index 0) sends 1 and Goods (index 5) sends 6.
        for (int i = 0; i < 6; i++) hold.Trum_Categories[i].GetComponent<Button>().onClick.AddPersistentListener<int>(hold.SelectCategory, i + 1);
        // These named fields point at the same objects as Trum_Categories, so a tab reached either
        // way has the same state.
        hold.All = hold.Trum_Categories[0];
        hold.Cannons = hold.Trum_Categories[1];
        hold.Rigging = hold.Trum_Categories[2];
        hold.Artefacts = hold.Trum_Categories[3];
        hold.Equipment = hold.Trum_Categories[4];
        hold.Goods = hold.Trum_Categories[5];

        hold.ItemName = UiText(window, "ItemName");
        hold.ItemDescription = UiText(window, "ItemDescription");
        hold.ItemParamsTitle = UiText(window, "ItemParamsTitle");
        hold.ItemParamsTitleOLD = UiText(window, "ItemParamsTitleOLD");
        hold.ItemParams = UiText(window, "ItemParams");
        hold.ItemParamsOLD = UiText(window, "ItemParamsOLD");
        hold.ItemParamsTitle2 = UiText(window, "ItemParamsTitle2");
        hold.ItemParams2 = UiText(window, "ItemParams2");
        hold.ItemParamsScrollRect = Scenes.Child(window, "ItemParamsScroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
        hold.ItemAmountParam = UiText(window, "ItemAmountParam");
        hold.ItemPriceParam = UiText(window, "ItemPriceParam");
        hold.ItemWeightParam = UiText(window, "ItemWeightParam");
        // The hold keeps the capacity text's GameObject but keeps the slider's component.
        hold.CapacityTXT = UiText(window, "Capacity").gameObject;
        hold.CapacitySlider = Scenes.Child(window, "CapacitySlider", typeof(Slider)).GetComponent<Slider>();
        hold.craftComponentsPanel = Scenes.Child(window, "CraftComponents").GetComponent<RectTransform>();
        // The craft component template comes from UiPrefab, and the hold keeps its
        // CraftComponentMobile rather than the object.
        hold.craftComponentPrefab = UiPrefab("CraftComponent", typeof(Image), typeof(CraftComponentMobile)).GetComponent<CraftComponentMobile>();

        // The sell / buy / move panel of the selected item, with its amount buttons.
        hold.SellWindow = UiWindow(window, "SellWindow");
        GameObject sell = hold.SellWindow;
        // The amount to trade: 1, 10, 50.
        hold.AmountLeftBTN = UiButton(sell, "AmountLeft", hold.SelectAmount, 0).GetComponent<RectTransform>();
        hold.AmountCenterBTN = UiButton(sell, "AmountCenter", hold.SelectAmount, 1).GetComponent<RectTransform>();
        hold.AmountRightBTN = UiButton(sell, "AmountRight", hold.SelectAmount, 2).GetComponent<RectTransform>();
        // Each of SellOne and SellTen is a panel holding its button, a Price text and a Title
        // text, and both panels are children of the sell window.
        hold.SellOnePanel = Scenes.Child(sell, "SellOnePanel");
        hold.SellOneBTN = UiButton(hold.SellOnePanel, "SellOne", hold.SellOne).GetComponent<RectTransform>();
        hold.SellOneTXT = UiText(hold.SellOnePanel, "Price");
        hold.SellOneTitle = UiText(hold.SellOnePanel, "Title");
        hold.SellTenPanel = Scenes.Child(sell, "SellTenPanel");
        hold.SellTenBTN = UiButton(hold.SellTenPanel, "SellTen", hold.SellTen).GetComponent<RectTransform>();
        hold.SellTenTXT = UiText(hold.SellTenPanel, "Price");
        hold.SellTenTitle = UiText(hold.SellTenPanel, "Title");
        hold.SellWeightTXT = UiText(sell, "Weight").gameObject;
        hold.SellWeightICN = Scenes.Child(sell, "WeightIcon", typeof(Image));
        hold.SellCoinstICN = Scenes.Child(sell, "CoinsIcon", typeof(Image));
        // The Compare button is created without a handler and gets compare.ButtonClick only after
        // the panel exists; WireCompareList then builds the panel's list.
        hold.compareButton = UiButton(window, "Compare");
        ComparePanel compare = UiComparePanel(window, false, sell, hold.ItemList);
        SceneFile.Set(hold, "comparePanel", compare);
        hold.compareButton.onClick.AddPersistentListener(compare.ButtonClick);
        WireCompareList(compare);
        UiButton(window, "Close", hold.CloseHold);
        // The HUD gets its reference, and hiding the window is the last step.
        ui.UI_Hold_Window = window;
        window.SetActive(false);
    }

    // The hold's compare panel lists the player's items of the chosen item's type (equipped or in the hold): clones of the list's
    // first child, whose tap shows that item beside the chosen one; child 0 the selection frame, child 1 the icon, then the perk mark.
    static void WireCompareList(ComparePanel compare)
    {
        GameObject list = Scenes.Child(compare.gameObject, "CompareList");
        SceneFile.Set(compare, "compareList", list);
        // Children are appended in creation order, so Selection, Icon and PerkMark take sibling
        // indexes 0, 1 and 2; creating them in another order breaks the index-based access.
        GameObject item = Scenes.Child(list, "CompareItem", typeof(Image), typeof(Button), typeof(CompareItem), typeof(SmallItemImageSetup));
        UiWindow(item, "Selection");
        Scenes.Child(item, "Icon", typeof(Image));
        SmallItemImageSetup perk = item.GetComponent<SmallItemImageSetup>();
        // The perk mark uses the compareTovar source and gets six sprites, PerkMark0 to PerkMark5,
        // from Assets.
        SceneFile.Set(perk, "infoSource", SmallItemImageSetup.InfoSource.compareTovar);
        SceneFile.Set(perk, "image", Scenes.Child(item, "PerkMark", typeof(Image)).GetComponent<Image>());
        SceneFile.Set(perk, "images", Assets<Sprite>("PerkMark", 6));
        CompareItem compareItem = item.GetComponent<CompareItem>();
        // The template keeps the list transform, its panel and its own perk setup; a tap calls
        // CompareItem.SelectItem, and the template is then hidden.
        SceneFile.Set(compareItem, "itemList", list.transform);
        SceneFile.Set(compareItem, "comparePanel", compare);
        SceneFile.Set(compareItem, "imgSetup", perk);
        item.GetComponent<Button>().onClick.AddPersistentListener(compareItem.SelectItem);
        item.SetActive(false);
    }

    // The town's repair service: Services_Repair is used by the quests' repair too, so it stays awake; UI_RepairServ is its window.
    static void WireRepair(NEW_UI_aditional ui)
    {
        // Unlike the other town windows, the repair object is neither moved under the HUD nor
        // hidden, and both of its windows are built as its children.
        Services_Repair repair = Find<Services_Repair>();
        GameObject window = UiWindow(repair.gameObject, "UI_RepairServ");
        ui.UI_RepairServ = window;
        ui.UI_RepairServPiastr = UiWindow(repair.gameObject, "UI_RepairServPiastr");
        // Repair runs Repair_Act_Btn, while Repair_Prem gets no listener here.
        repair.Repair = UiButton(window, "Repair", repair.Repair_Act_Btn).gameObject;
        repair.Repair_Prem = UiButton(window, "Repair_Prem").gameObject;
        repair.Pricing_Perc = UiText(window, "Pricing_Perc");
        repair.Pricing_Piastr = UiText(window, "Pricing_Piastr");
        // The slider runs to 100 and starts full; its value is set before the listener is added,
        // so setting it to 100 here does not call ProgerssbarChanging.
        repair.RepairVal = Scenes.Child(window, "RepairVal", typeof(Slider)).GetComponent<Slider>();
        repair.RepairVal.maxValue = 100f;
        repair.RepairVal.value = 100f;
        // The share to repair: moving the slider prices it.
        repair.RepairVal.onValueChanged.AddPersistentListener(share => repair.ProgerssbarChanging());
        ui.UI_RepairSlider = Scenes.Child(window, "UI_RepairSlider").GetComponent<RectTransform>();
        ui.Repair_LONG = Scenes.Child(window, "Repair_LONG").GetComponent<RectTransform>();
        ui.Repair_SHORT = Scenes.Child(window, "Repair_SHORT").GetComponent<RectTransform>();
        ui.Repair_NOGOLD = Scenes.Child(window, "Repair_NOGOLD").GetComponent<RectTransform>();
    }
}
