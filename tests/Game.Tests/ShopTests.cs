// The shop: its offer cards, the app store's answer (not paid unless the test's own file says paid) and YooMoney payments
// against the payment server's stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Path prefix of the shop dialog. Screen dumps list each element as "path: text".
    /// </summary>
    const string Window = "Canvas/ShopDialogNew/Window/";
    /// <summary>
    /// Waits for the start, then the money Plus button opens the shop.
    /// </summary>
    static readonly string[] OpenShop = { "frames 600", "press Canvas/NEW_UI_aditional/MoneyOut/Plus", "frames 10" };
    /// <summary>
    /// SaveOnNextFrame plus two frames writes the profile to disk before quitting, so the Profile
    /// reads that follow see the run's result.
    /// </summary>
    static readonly string[] Save = { "click H_Core.SaveOnNextFrame", "frames 2", "quit" };

    /// <summary>
    /// Joins the command groups in the order given.
    /// </summary>
    static string[] Commands(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

    /// <summary>
    /// The first line of ItemsList.txt is a tab-separated header whose item ids begin in its second
    /// column, so the column minus one is the item's index; an id in column 3 has index 2. An
    /// unknown id gives -1 - 1 = -2, which no slot holds.
    /// </summary>
    static int ItemIndex(string id)
    {
        string header = File.ReadLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "ItemsList.txt")).First();
        return System.Array.IndexOf(header.Split('\t'), id) - 1;
    }

    /// <summary>
    /// True if any itemProduct slot holds the item, whatever its count or place.
    /// </summary>
    static bool Holds(JObject profile, string id) { return profile["itemProduct"].Values<int>().Contains(ItemIndex(id)); }

    /// <summary>
    /// Checks the offer cards' text and that a purchase the store answers "not paid" changes
    /// neither the gold nor the items.
    /// </summary>
    [Fact]
    public void TheShopShowsItsOffersAndAnUnpaidPurchaseGivesNothing()
    {
        string folder = GameRun.NewSaveFolder();
        // Pressing the starter pack's item icon shows that item's details (the Brigantine line)
        // before Buy is pressed.
        string screen = GameRun.Run(folder, Commands(OpenShop, new[] { "screen", "press " + Window + "Offers/StarterPack/Items/Icon(Clone)", "press " + Window + "Offers/StarterPack/Buy", "frames 2", "screen" }, Save));
        Assert.Contains("Offers/StarterPack/price: $4.99", screen);
        Assert.Contains("Offers/StarterPack/Items/Icon(Clone)/AmountBG/Amount: 35000", screen);
        Assert.Contains("Offers/NoAds/bundleText: No more ads", screen);
        Assert.Contains("Offers/NoAds/price: $2.99", screen);
        // The full version card shows an empty price.
        Assert.Contains("Offers/FullVersion/price: \n", screen.Replace("\r", ""));
        Assert.Contains("UI_slot_details/DescName: Brigantine", screen);
        Assert.Contains("App store: com.talrinix.game.tempest.starter not paid", screen);
        Assert.Contains("H_Message/MsgWin/Text: The purchase was not paid.", screen);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(1000, (int)profile["piastresAmount"]);
        // ShipS3, a starter pack item in the paid case, is not in the profile.
        Assert.False(Holds(profile, "ShipS3"));
    }

    /// <summary>
    /// A sale rule in the remote settings must mark only its own offer's card, and Buy must then
    /// ask the store for the sale product rather than the plain one.
    /// </summary>
    [Fact]
    public void ASaleInTheRemoteSettingsMarksItsOfferAndSellsTheSaleProduct()
    {
        using (var servers = new LocalServers())
        {
            const string sale = "com.talrinix.game.tempest.full:com.talrinix.game.tempest.full.sale1:30%";
            // Opens the shop, dumps it, then presses Buy on the full version card.
            string[] open = Commands(OpenShop, new[] { "screen", "press " + Window + "Offers/FullVersion/Buy", "quit" });
            var settings = new Dictionary<string, string>(servers.Settings)
            {
                { "UNITY_REMOTE_CONFIG_FILE", ServicesTests.RemoteConfig(servers.Files, new JObject { ["useSalesInShop"] = sale }) }
            };
            // A fresh save, so this is a first start.
            string screen = GameRun.Run(settings, GameRun.NewSaveFolder(), open);
            Assert.Contains(Window + "Offers/FullVersion/SaleStar/SaleStarText: 30%", screen);
            Assert.Contains(Window + "Offers/FullVersion/SaleStar/priceOld: $9.99", screen);
            Assert.Contains(Window + "Offers/FullVersion/SaleStar/priceNew: $6.99", screen);
            // The sale star appears only on the offer named in the rule.
            Assert.DoesNotContain("Offers/NoAds/SaleStar", screen);
            Assert.Contains("App store: com.talrinix.game.tempest.full.sale1 not paid", screen);

            // A sale from the third day after the first start: none yet.
            settings["UNITY_REMOTE_CONFIG_FILE"] = ServicesTests.RemoteConfig(servers.Files, new JObject { ["useSalesInShop"] = "DaysAfterInstall_From,3;" + sale });
            string early = GameRun.Run(settings, GameRun.NewSaveFolder(), open);
            Assert.DoesNotContain("SaleStar", early);
            // With no sale active, Buy asks the store for the plain product.
            Assert.Contains("App store: com.talrinix.game.tempest.full not paid", early);
        }
    }

    /// <summary>
    /// With the store answering paid for the starter pack only, buying it adds its gold and items
    /// to the profile. The full version, pressed first, is not granted.
    /// </summary>
    [Fact]
    public void AStarterPackTheStoreAnswersPaidGivesTheShipHerGearAndGold()
    {
        // The paid-products file sits beside the save folder, named after it with "-paid.txt", so
        // it stays outside the game's own files.
        string folder = GameRun.NewSaveFolder(), paid = Path.Combine(folder, "..", Path.GetFileName(folder) + "-paid.txt");
        File.WriteAllText(paid, "com.talrinix.game.tempest.starter\n");
        var settings = new Dictionary<string, string> { { "STORE_PAID_FILE", paid } };
        string screen = GameRun.Run(settings, folder, Commands(OpenShop, new[] { "press " + Window + "Offers/FullVersion/Buy", "press " + Window + "Offers/StarterPack/Buy", "frames 2", "screen" }, Save));
        // 1000 starting gold plus the pack's 35000 shown on the card.
        Assert.Contains("MoneyOut/Piastres: 36000", screen);
        JObject profile = GameRun.Profile(folder);
        Assert.Equal(36000, (int)profile["piastresAmount"]);
        foreach (string id in new[] { "ShipS3", "Hull03", "Sails02", "Guns02", "Zoom03" }) Assert.True(Holds(profile, id), id);
        // The full version is not in the paid file, so its purchase stays at 0.
        Assert.Equal(0, (int)profile["purchases"]["fullVersionPurchased"]);
    }

    [Fact]
    public void AYooMoneyPaymentMarkedPaidIsGrantedOnceAndMarkedConsumed()
    {
        using (var servers = new LocalServers())
        {
            string folder = GameRun.NewSaveFolder();
            // The extra 200 frames let the shop load the payment server's prices before the dump.
            string screen = servers.Run(folder, Commands(OpenShop, new[] { "frames 200", "screen", "press " + Window + "Offers/StarterPack/Buy", "press " + Window + "PayByYooMoney", "frames 600" }, Save));
            // The starter pack takes its price from the payment server in roubles; NoAds keeps the
            // store's price.
            Assert.Contains("Offers/StarterPack/price: 299.00 RUB", screen);
            Assert.Contains("Offers/NoAds/price: $2.99", screen);
            Assert.Contains("YMoney payment status:PENDING", screen);
            // Nothing is granted while the payment is pending.
            Assert.Equal(1000, (int)GameRun.Profile(folder)["piastresAmount"]);
            Assert.Contains(servers.Requests(), r => r.StartsWith("POST /ymoney/shop_items {"));
            Assert.Contains(servers.Requests(), r => r.StartsWith("POST /ymoney/payment/new {") && r.Contains("\"item_id\":\"com.talrinix.game.tempest.starter\""));

            servers.Get("test/pay?status=SUCCESS");
            // The next start on the same save checks the payment and adds the pack's 35000 to the
            // 1000.
            servers.Run(folder, Commands(OpenShop, new[] { "frames 300" }, Save));
            Assert.Equal(36000, (int)GameRun.Profile(folder)["piastresAmount"]);
            // A third start must not grant the pack again.
            servers.Run(folder, Commands(OpenShop, new[] { "frames 300" }, Save));
            Assert.Equal(36000, (int)GameRun.Profile(folder)["piastresAmount"]);
            // pay1 is marked consumed exactly once over both starts.
            Assert.Single(servers.Requests(), r => r.StartsWith("POST /ymoney/payment/mark_consumed {") && r.Contains("\"payment_id\":\"pay1\""));
        }
    }

    /// <summary>
    /// A pending full version payment is polled and gives nothing; a cancelled one shows the
    /// not-paid message and gives nothing; and no payment is marked consumed.
    /// </summary>
    [Fact]
    public void AnUnpaidOrCancelledYooMoneyPaymentGivesNothing()
    {
        using (var servers = new LocalServers())
        {
            // The same command list is used for both runs: full version details, pay through the
            // payment server, then wait and dump.
            string[] pay = Commands(OpenShop, new[] { "press " + Window + "Offers/FullVersion/MoreDetails", "press " + Window + "PayByYooMoney", "frames 600", "screen" }, Save);
            string folder = GameRun.NewSaveFolder();
            string pending = servers.Run(folder, pay);
            Assert.Contains("OpenURL " + servers.Http + "confirm/pay1", pending);
            // More than one status request: a pending payment is asked about repeatedly.
            Assert.True(servers.Requests().Count(r => r.StartsWith("POST /ymoney/payment/status")) > 1, "a pending payment is not polled");
            // A pending payment shows no message window.
            Assert.DoesNotContain("H_Message/MsgWin/Text", pending);
            Assert.Equal(0, (int)GameRun.Profile(folder)["purchases"]["fullVersionPurchased"]);

            servers.Get("test/pay?status=CANCELED&payment=pay2");
            string cancelled = servers.Run(folder, pay);
            Assert.Contains("H_Message/MsgWin/Text: The purchase was not paid.", cancelled);
            Assert.Equal(0, (int)GameRun.Profile(folder)["purchases"]["fullVersionPurchased"]);
            // Nothing was granted in either run, so nothing is marked consumed.
            Assert.DoesNotContain(servers.Requests(), r => r.Contains("mark_consumed"));
        }
    }
}
