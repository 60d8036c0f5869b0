/*
 * Runs the shop window. The live instance, set in Awake, lets the static methods open the window,
 * report whether it is shown and grant purchases. Opening the window fills each offer card with
 * its price, switching to a sale's product when BundleWindow.FindSale finds one. When YMoneyCore
 * is present, opening also shows its rouble prices and grants paid payments. A bundle click pays
 * through AppStore.Purchase and OnYooMoneyBuyClick pays through YMoneyCore; both paths reach
 * Grant, which matches the product ID by prefix, marks the purchase in the profile and saves.
 */
using System;
using System.Collections.Generic;
using Billing;
using UnityEngine;

public class ShopDialogNew : MonoBehaviour
{
    public const string StarterPackId = "com.talrinix.game.tempest.starter";
    public const string FullVersionId = "com.talrinix.game.tempest.full";
    public const string NoAdsId = "com.talrinix.game.tempest.adfree";

    private static ShopDialogNew instance;

    public GameObject Window;

    // The offer cards of the shop window and what each sells; productId is the store's product, a sale's own when FindSale finds one.
    [Serializable]
    public class Offer
    {
        public string id;
        public string image;
        public string description;
        public BundleWindow card;
        public string productId;
        public string sale;
    }

    public List<Offer> Offers = new List<Offer>();

    public static BundleWindow SelectedBundle { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static bool IsShopActive()
    {
        return instance != null && instance.Window != null && instance.Window.activeSelf;
    }

    public static void Activate()
    {
        if (instance == null || instance.Window == null)
            return;
        Log.Out(Log.Lvl.ShopDialogNew, "Shop opened");
        instance.Window.SetActive(true);
        instance.ShowOffers();
    }

    private void ShowOffers()
    {
        foreach (Offer offer in Offers)
        {
            // InitWindow runs once per card, and later openings only refresh the price and the
            // sale.
            if (!offer.card.IsInitialized)
                offer.card.InitWindow(offer.id, offer.image, offer.description, default(ECategory));
            // FindSale must assign both out fields, so productId and sale are rewritten on every
            // opening, whether or not there is a sale.
            bool onSale = BundleWindow.FindSale(offer.id, out offer.productId, out offer.sale);
            string price = AppStore.LocalizedPrice(offer.productId);
            offer.card.Price = price;
            // ShowSale gets the plain offer's price and the price of the product actually sold.
            offer.card.ShowSale(onSale, offer.sale, AppStore.LocalizedPrice(offer.id), price);
        }
        if (YMoneyCore.Instance != null)
        {
            // Price errors are only logged, and GrantYooMoneyPayments starts without waiting for
            // the prices.
            YMoneyCore.Instance.GetShopItems("RUB", ShowYooMoneyPrices, error => Log.Out(Log.Lvl.Purchases, "YooMoney shop items: " + error));
            GrantYooMoneyPayments();
        }
    }

    // Where the payment server sells an offer, the card shows its price in roubles.
    private void ShowYooMoneyPrices(List<YMoneyCore.ShopItemData> items)
    {
        // Every offer whose productId matches an item gets that item's price, so a price of 299
        // shows as 299 RUB; an item that matches no offer changes nothing.
        foreach (YMoneyCore.ShopItemData item in items)
            foreach (Offer offer in Offers)
                if (offer.productId == item.item_id)
                    offer.card.Price = item.price + " RUB";
    }

    private static string ProductOf(BundleWindow bundle)
    {
        // Falls back to the bundle's name when there is no instance, no matching card or no
        // productId.
        Offer offer = instance == null ? null : instance.Offers.Find(o => o.card == bundle);
        return offer == null || string.IsNullOrEmpty(offer.productId) ? bundle.BundleName : offer.productId;
    }

    private static void Grant(string productId)
    {
        Log.Out(Log.Lvl.Purchases, "Purchased: " + productId);
        // The checks are prefix matches made in this order, and an ID that matches none of them
        // still reaches the save.
        if (productId.StartsWith(StarterPackId))
            StarterPackLogic.BuyStarterPack(SavesManager.Profile.purchases);
        else if (productId.StartsWith(FullVersionId))
            SavesManager.Profile.purchases.fullVersionPurchased.Set(1);
        else if (productId.StartsWith(NoAdsId))
            SavesManager.Profile.purchases.noAdsPurchased.Set(1);
        H_Core.GLOBAL_SAVE();
    }

    // Pays the selected offer through YooMoney; a paid payment is granted when the server marks it consumed.
    public void OnYooMoneyBuyClick()
    {
        if (SelectedBundle == null || YMoneyCore.Instance == null)
            return;
        YMoneyCore yMoney = YMoneyCore.Instance;
        // The success callback ignores its result and reads the inventory again, so granting
        // happens only through consumption.
        yMoney.PurchaseItem(yMoney.GetDeviceId(), ProductOf(SelectedBundle), SelectedBundle.BundleName, "", 0f, "RUB", paid => GrantYooMoneyPayments(), (item, error) =>
        {
            Log.Out(Log.Lvl.Purchases, "YooMoney payment failed: " + item + " " + error);
            H_Message.ShowMessage("purchase_failed", "ok");
        });
    }

    private static void GrantYooMoneyPayments()
    {
        YMoneyCore yMoney = YMoneyCore.Instance;
        string device = yMoney.GetDeviceId();
        yMoney.GetInventory(device, payments =>
        {
            foreach (YMoneyCore.InventoryItemData payment in payments)
                if (payment.status.Contains("SUCCESS"))
                    yMoney.ConsumeItem(device, payment.payment_id, payment.item_id, Grant, error => Log.Out(Log.Lvl.Purchases, "YooMoney consume: " + error));
        }, error => Log.Out(Log.Lvl.Purchases, "YooMoney inventory: " + error));
    }

    public void Close()
    {
        SelectedBundle = null;
        if (Window != null)
            Window.SetActive(false);
    }

    public static void CheckClickBundleWindow(BundleWindow bundle)
    {
        SelectedBundle = bundle;
        Activate();
    }

    public static void OnBundleClick(BundleWindow bundle)
    {
        SelectedBundle = bundle;
        // While a purchase is in progress, the selection still changes but nothing is bought.
        if (Purchaser.isBuyProcessing)
            return;
        string productId = ProductOf(bundle);
        if (AppStore.Purchase(productId))
        {
            Grant(productId);
            return;
        }
        Log.Out(Log.Lvl.Purchases, "Purchase not paid: " + productId);
        H_Message.ShowMessage("purchase_failed", "ok");
    }
}
