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

    protected BundleInfo bundleInfo;

    public bool IsInitialized => isInitialized;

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
            string[] array = Application.version.Split('.');
            string[] array2 = UnityRemoteSettings.UseSalesInShopForVersion.Split('-');
            string[] array3 = array2[0].Split('.');
            string[] array4 = array2[1].Split('.');
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            for (int i = 0; i < 3; i++)
            {
                num = num * 100 + int.Parse(array[i]);
                num2 = num2 * 100 + int.Parse(array3[i]);
                num3 = num3 * 100 + int.Parse(array4[i]);
            }
            if (num < num2 || num > num3)
            {
                return false;
            }
        }
        DateTime time = UTCTime.GetTime();
        DateTime firstGameStartTime = SavesManager.Profile.analitics.FirstGameStartTime;
        if (UnityRemoteSettings.useSaleInShop_DateInstall_From > firstGameStartTime || UnityRemoteSettings.useSaleInShop_DateInstall_To < firstGameStartTime)
        {
            return false;
        }
        if (UnityRemoteSettings.useSaleInShop_DaysAfterInstall_From != -1)
        {
            DateTime dateTime = firstGameStartTime.AddDays(UnityRemoteSettings.useSaleInShop_DaysAfterInstall_From);
            if (time < dateTime)
            {
                return false;
            }
        }
        if (UnityRemoteSettings.useSaleInShop_DaysAfterInstall_To != -1)
        {
            DateTime dateTime2 = firstGameStartTime.AddDays(UnityRemoteSettings.useSaleInShop_DaysAfterInstall_To);
            if (time > dateTime2)
            {
                return false;
            }
        }
        string[] array5 = UnityRemoteSettings.useSalesInShop.Split(';');
        string[] array6 = array5;
        foreach (string text in array6)
        {
            if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            string[] array7 = text.Split(':');
            if (array7.Length == 3 && array7[0] == bundleId)
            {
                newBundleId = array7[1];
                saleProcent = array7[2];
                return true;
            }
        }
        return false;
    }

    // The sale that FindSale found for this offer: the star with its percent, the old and the new price; without one the star is hidden.
    public void ShowSale(bool onSale, string saleProcent, string oldPrice, string newPrice)
    {
        SaleStar.SetActive(onSale);
        SaleStarText.text = (SaleStarTextShadow.text = (SaleStarTextGlow.text = saleProcent));
        priceOld.text = (priceOldShadow.text = oldPrice);
        priceNew.text = (priceNewShadow.text = newPrice);
    }

    protected virtual void WindowUpdate()
    {
        bundleText.text = H_Localization.GetTextLang(bundleInfo.bundleDescription, "").Replace('#', '\n');
        isInitialized = false;
    }

    public string BundleName => bundleInfo.bundleID;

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

    public virtual void OnButtonBuyClick()
    {
        Log.OutDebug(Log.Lvl.ShopDialogNew, "BundleWindow::OnButtonBuyClick() name: " + BundleName);
        ShopDialogNew.OnBundleClick(this);
    }
}
