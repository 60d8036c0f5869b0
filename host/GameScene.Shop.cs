// The shop and the outside services: the shop window's offer cards (ShopDialogNew.Offers, one card of each kind), the services'
// objects (YooMoney, Xsolla, Yandex Pay, network time, the ghost-ship data client, the blacklist download, the connection checker),
// and the ghost ship that GhostShipsEventController places on the map.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Builds the shop's offer cards under the window's "Offers" child, adds the outside services,
    /// and makes the ghost ship's map marker from the same marker MapPointPrefab builds for events.
    /// </summary>
    static partial void WireShop(GameObject canvas)
    {
        ShopDialogNew shop = Find<ShopDialogNew>();
        GameObject offers = Scenes.Child(shop.Window, "Offers", typeof(OffersLayoutIniter));
        // The layout's custom object is the "Loading" child, a sibling of the cards that ShopOffer
        // adds next.
        offers.GetComponent<OffersLayoutIniter>().customGameObject = Scenes.Child(offers, "Loading");

        // The starter pack card lists its items by copying one icon template into the "Items"
        // layout. The template's image and button sit on the icon object itself.
        StarterPackBundleWindow starter = ShopOffer<StarterPackBundleWindow>(shop, offers, "StarterPack", ShopDialogNew.StarterPackId, "shop_starter_pack");
        GameObject items = Scenes.Child(starter.gameObject, "Items");
        ItemButtonInBundle icon = Scenes.Child(items, "Icon", typeof(Image), typeof(Button), typeof(ItemButtonInBundle)).GetComponent<ItemButtonInBundle>();
        icon.itemIcon = icon.GetComponent<Image>();
        icon.itemButton = icon.GetComponent<Button>();
        icon.itemButton.onClick.AddPersistentListener(icon.OnItemButtonClick);
        icon.itemAmountBG = UiWindow(icon.gameObject, "AmountBG");
        icon.itemAmountText = UiText(icon.itemAmountBG, "Amount");
        SceneFile.Set(starter, "iconsLayout", items.transform);
        SceneFile.Set(starter, "iconPrefab", icon.gameObject);

        ShopOffer<BundleWindow>(shop, offers, "NoAds", ShopDialogNew.NoAdsId, "shop_no_ads");
        FullVersionBundleWindow full = ShopOffer<FullVersionBundleWindow>(shop, offers, "FullVersion", ShopDialogNew.FullVersionId, "shop_full_version");
        UiButton(full.gameObject, "MoreDetails").onClick.AddPersistentListener(full.OnClickMoreDetails);
        // Both full version cards go into Offers with the same id and description. They differ
        // only in card type and image name, so ShopDialogNew.Offers ends up with six entries, in
        // call order.
        ShopOffer<FullVersionBundleWindowPromo>(shop, offers, "FullVersionPromo", ShopDialogNew.FullVersionId, "shop_full_version");
        ShopOffer<FreeGoldAdsBundleWindow>(shop, offers, "FreeGold", "free_gold_ads", "shop_free_gold");
        ShopOffer<TapjoyBundleWindow>(shop, offers, "Tapjoy", "tapjoy_offers", "shop_tapjoy");
        UiButton(shop.Window, "PayByYooMoney").onClick.AddPersistentListener(shop.OnYooMoneyBuyClick);

        // Each service is a new root object named after its type and holding that one component.
        // None of them is stored here.
        foreach (System.Type service in new[] { typeof(YMoneyCore), typeof(HeroProperties), typeof(YandexPayExample), typeof(DataFromKotlin),
            typeof(XsollaPurchaseCancelledEventHandler), typeof(UTCTime), typeof(HCSClient), typeof(CommonUtils), typeof(InternetChecker) })
            new GameObject(service.Name, service);

        // The controller is read from the UI's GhostShipsControllerPrefab, so that prefab must
        // already hold a GhostShipsEventController.
        GhostShipsEventController ghosts = Find<NEW_UI_aditional>().GhostShipsControllerPrefab.GetComponent<GhostShipsEventController>();
        PointOnMap ghost = MapPointPrefab();
        ghost.name = "GhostShip";
        ghost.gameObject.AddComponent<MapShipGhost>();
        Prefab(ghost.gameObject);
        SceneFile.Set(ghosts, "shipGhostPrefab", ghost.gameObject);
    }

    /// <summary>
    /// Each card is registered in shop.Offers with its child name as the image. It also gets a Buy
    /// button and a hidden SaleStar whose seven texts are set by field name.
    /// </summary>
    static T ShopOffer<T>(ShopDialogNew shop, GameObject offers, string name, string id, string description) where T : BundleWindow
    {
        T card = Scenes.Child(offers, name, typeof(T)).GetComponent<T>();
        shop.Offers.Add(new ShopDialogNew.Offer { id = id, image = name, description = description, card = card });
        UiButton(card.gameObject, "Buy").onClick.AddPersistentListener(card.OnButtonBuyClick);
        GameObject star = Scenes.Child(card.gameObject, "SaleStar");
        star.SetActive(false);
        SceneFile.Set(card, "SaleStar", star);
        foreach (string text in new[] { "SaleStarText", "SaleStarTextShadow", "SaleStarTextGlow", "priceOld", "priceOldShadow", "priceNew", "priceNewShadow" })
            SceneFile.Set(card, text, UiText(star, text));
        return card;
    }
}
