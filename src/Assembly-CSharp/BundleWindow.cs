/*
 * Base shop offer card. InitWindow stores the offer's id, image name, description, category and
 * prefab in bundleInfo, marks the card initialized, then calls the virtual WindowUpdate, which
 * subclasses override to fill their own layout. FindSale is a static check that uses remote
 * settings and the first game start time to decide whether a bundle is swapped for a discounted
 * one, and at what percent; ShowSale then displays that result. The buy button hands the card
 * itself to ShopDialogNew.OnBundleClick, which can read it back through BundleName and
 * GetCategory.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BundleWindow : MonoBehaviour
{
    protected bool isInitialized;

    [SerializeField]
    protected GameObject SaleStar;

    [SerializeField]
    protected Text SaleStarText;

    [SerializeField]
    protected Text SaleStarTextShadow;

    [SerializeField]
    protected Text SaleStarTextGlow;

    [SerializeField]
    protected Image background;

    [SerializeField]
    protected Text bundleText;

    [SerializeField]
    protected Text price;

    [SerializeField]
    protected Text priceShadow;

    [SerializeField]
    protected Text priceOld;

    [SerializeField]
    protected Text priceOldShadow;

    [SerializeField]
    protected Text priceNew;

    [SerializeField]
    protected Text priceNewShadow;

    /// <summary>
    /// Per-card offer data written by InitWindow; BundleName and GetCategory read it back.
    /// </summary>
    protected BundleInfo bundleInfo;

    public bool IsInitialized => isInitialized;

    /// <summary>
    /// isInitialized is set true before WindowUpdate runs, so an override sees it set and may clear
    /// it.
    /// </summary>
    public virtual void InitWindow(string bundleID, string bundleImageName, string bundleDescription, ECategory category, bool bundleBestOffer = false, GameObject customPrefab = null)
    {
        bundleInfo.bundleID = bundleID;
        bundleInfo.bundleImageName = bundleImageName;
        bundleInfo.bundleDescription = bundleDescription;
        bundleInfo.category = category;
        bundleInfo.bundleBestOffer = false;
        bundleInfo.customPrefab = customPrefab;
        Log.OutDebug(Log.Lvl.ShopDialogNew, "try create bundle: " + bundleID + " " + bundleImageName + " " + bundleDescription + " " + category.ToString() + " " + bundleBestOffer + " " + ((!(customPrefab != null)) ? "null" : customPrefab.name));
        isInitialized = true;
        WindowUpdate();
    }

    /// <summary>
    /// On a false result, newBundleId stays the passed id and saleProcent stays "0%". Each gate
    /// below can return false: no network time, an app version out of range, an install date
    /// outside the window, or the current time outside the days-after-install window.
    /// </summary>
    public static bool FindSale(string bundleId, out string newBundleId, out string saleProcent)
    {
        newBundleId = bundleId;
        saleProcent = "0%";
        if (!UTCTime.timeFromNetwork)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(UnityRemoteSettings.UseSalesInShopForVersion))
        {
            // Each version packs three dot parts into one base-100 number: app "1.2.3" gives
            // 10203, and the range "1.2.0-1.3.5" gives 10200 to 10305, both ends inclusive. Every
            // version needs at least three numeric parts and the range needs a '-', or the
            // indexing or int.Parse throws.
            string[] appVersionParts = Application.version.Split('.');
            string[] versionRange = UnityRemoteSettings.UseSalesInShopForVersion.Split('-');
            string[] minParts = versionRange[0].Split('.');
            string[] maxParts = versionRange[1].Split('.');
            int appVersion = 0;
            int minVersion = 0;
            int maxVersion = 0;
            for (int i = 0; i < 3; i++)
            {
                appVersion = appVersion * 100 + int.Parse(appVersionParts[i]);
                minVersion = minVersion * 100 + int.Parse(minParts[i]);
                maxVersion = maxVersion * 100 + int.Parse(maxParts[i]);
            }
            if (appVersion < minVersion || appVersion > maxVersion)
            {
                return false;
            }
        }
        DateTime time = UTCTime.GetTime();
        DateTime firstGameStartTime = SavesManager.Profile.analitics.FirstGameStartTime;
        // The first game start time must lie inside the From..To window, both ends inclusive.
        if (UnityRemoteSettings.useSaleInShop_DateInstall_From > firstGameStartTime || UnityRemoteSettings.useSaleInShop_DateInstall_To < firstGameStartTime)
        {
            return false;
        }
        // A value of -1 turns a days-after-install bound off; with From = 3, the sale opens three
        // days after the first game start.
        if (UnityRemoteSettings.useSaleInShop_DaysAfterInstall_From != -1)
        {
            DateTime saleStart = firstGameStartTime.AddDays(UnityRemoteSettings.useSaleInShop_DaysAfterInstall_From);
            if (time < saleStart)
            {
                return false;
            }
        }
        if (UnityRemoteSettings.useSaleInShop_DaysAfterInstall_To != -1)
        {
            DateTime saleEnd = firstGameStartTime.AddDays(UnityRemoteSettings.useSaleInShop_DaysAfterInstall_To);
            if (time > saleEnd)
            {
                return false;
            }
        }
        // Entries have the form "bundleId:newBundleId:percent" and are separated by ';'. Empty
        // entries and entries without exactly three fields are skipped, and the first matching
        // entry wins.
        foreach (string text in UnityRemoteSettings.useSalesInShop.Split(';'))
        {
            if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            string[] saleFields = text.Split(':');
            if (saleFields.Length == 3 && saleFields[0] == bundleId)
            {
                newBundleId = saleFields[1];
                saleProcent = saleFields[2];
                return true;
            }
        }
        return false;
    }

    // The sale that FindSale found for this offer: the star with its percent, the old and the new price; without one the star is hidden.
    public void ShowSale(bool onSale, string saleProcent, string oldPrice, string newPrice)
    {
        SaleStar.SetActive(onSale);
        // One percent string feeds the star's main, shadow and glow layers.
        SaleStarText.text = (SaleStarTextShadow.text = (SaleStarTextGlow.text = saleProcent));
        priceOld.text = (priceOldShadow.text = oldPrice);
        priceNew.text = (priceNewShadow.text = newPrice);
    }

    protected virtual void WindowUpdate()
    {
        // A '#' in the localized description marks a line break.
        bundleText.text = H_Localization.GetTextLang(bundleInfo.bundleDescription, "").Replace('#', '\n');
        isInitialized = false;
    }

    public string BundleName => bundleInfo.bundleID;

    /// <summary>
    /// Only the price label is null-checked, so priceShadow must be assigned whenever price is.
    /// </summary>
    public virtual string Price
    {
        set
        {
            if (price != null)
            {
                price.text = (priceShadow.text = value);
            }
        }
    }

    public ECategory GetCategory()
    {
        return bundleInfo.category;
    }

    /// <summary>
    /// Logs the bundle id, then hands this card to ShopDialogNew.OnBundleClick.
    /// </summary>
    public virtual void OnButtonBuyClick()
    {
        Log.OutDebug(Log.Lvl.ShopDialogNew, "BundleWindow::OnButtonBuyClick() name: " + BundleName);
        ShopDialogNew.OnBundleClick(this);
    }
}
