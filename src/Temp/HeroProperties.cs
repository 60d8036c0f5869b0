/*
 * Holds static payment and region settings that the rest of the game reads, and fills them from
 * store callbacks. Handlers for two payment SDKs and for Xsolla record catalog items and collect
 * purchased non-consumable ids into one restore list per provider. In the Xsolla flow, AuthXsolla
 * signs in by device; on success, SuccessHandler requests the catalog and the inventory, whose
 * callbacks fill xsollaStoreItems and xsollaRestoreItems. getCountry is a coroutine that reads the
 * caller's country code and switches Xsolla off unless that code matches the given list. Start
 * gives each install a persistent test group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xsolla.Auth;
using Xsolla.Catalog;
using Xsolla.Core;
using Xsolla.Inventory;

public class HeroProperties : MonoBehaviour
{    
    public static bool xsollaPermanent = false;
    public static bool xsollaTestItems = false;
    public static bool xsollaCountry = false;
    public static bool xsollaAuth = false;
    public static Dictionary<string, string> serverProperties = new Dictionary<string, string>();
    public static bool xsollaEnabled = false;
    public static string[] xsollaCountries = {"ru,cn,cu,ir,sd,de"};
    public static float xsollaActivationTime = 3600f;
    public static bool stopCountingTime = false;
    public static string appsflyerHost = "appsflyersdk.com";
    public static int yoomoneyModeA;
    public static int yoomoneyModeB;
    public static int paysysA;
    public static int paysysB;
    public static int notaxA;
    public static int notaxB;
    public static string currentCountry = "";
    public static bool needUpdating = false;

    public static List<string> xsollaRestoreItems = new List<string>();

    public static bool xsollaOrderClose = false;

    public static bool yoomoneyEnabled = false;

    public static bool usingYmoney = false;
    public static bool usingYandexPay = false;

    private void OnErrorGetShopItems(string error)
    {
        Debug.Log("YMoney GetShopItems Error While Sending: " + error);
    }

    /// <summary>
    /// Product ids that count as permanent purchases; the YMoney and YandexPay inventory handlers
    /// restore only items whose id appears here.
    /// </summary>
    public static string[] nonConsumableItems = new string[]{
        "com.talrinix.game.tempest.dlc1",
        "com.talrinix.game.tempest.dlc2",
        "com.talrinix.game.tempest.full",
        "com.talrinix.game.tempest.adfree",
        "com.talrinix.game.tempest.starter",
        "com.talrinix.game.tempest.allships",
        "com.talrinix.game.tempest.dlc1.sale1",
        "com.talrinix.game.tempest.dlc2.sale1",
        "com.talrinix.game.tempest.dlc1.sale2",
        "com.talrinix.game.tempest.dlc2.sale2",
        "com.talrinix.game.tempest.full.sale1",
        "com.talrinix.game.tempest.full.sale2",
        "com.talrinix.game.tempest.allships.sale1",
        "com.talrinix.game.tempest.allships.sale2"
    };

    public static List<YMoneyCore.ShopItemData> ymoneyShopItems = new List<YMoneyCore.ShopItemData>();
    public static List<string> ymoneyRestoreItems = new List<string>();

    /// <summary>
    /// Replaces the list instead of merging, so the latest reply wins.
    /// </summary>
    private void onSuccesGetShopItems(List<YMoneyCore.ShopItemData> data)
    {
        Debug.Log("YMoney GetShopItems Succes");
        ymoneyShopItems = data;
    }

    private void OnErrorGetInventory(string error)
    {
        Debug.Log("YMoney GetInventory Error While Sending: " + error);
    }

    private void onSuccessGetInventory(List<YMoneyCore.InventoryItemData> inventoryItems)
    {
        Debug.Log("YMoney GetInventory Success");

        // An item is restored when its id equals a listed product exactly and its status text
        // contains SUCCESS; both comparisons are case-sensitive, and items with other statuses are
        // skipped.
        foreach(YMoneyCore.InventoryItemData item in inventoryItems)
        {            
            for (int i = 0; i < nonConsumableItems.Length; ++i)
            {
                if(item.item_id.Equals(nonConsumableItems[i]) && item.status.Contains("SUCCESS"))
                {
                    ymoneyRestoreItems.Add(item.item_id);
                    Debug.Log("Yoomoney Restore Item: " + item.item_id);
                }                
            }
        }        
    }

    public static List<YandexPaySDK.ShopItemData> yandexpayShopItems = new List<YandexPaySDK.ShopItemData>();
    public static List<string> yandexpayRestoreItems = new List<string>();

    private void OnErrorGetShopItems_yandex(string error)
    {
        Debug.Log("YMoney GetShopItems Error While Sending: " + error);
    }

    private void onSuccesGetShopItems_yandex(List<YandexPaySDK.ShopItemData> data)
    {
        Debug.Log("YMoney GetShopItems Succes");
        yandexpayShopItems = data;
    }

    private void OnErrorGetInventory_yandex(string error)
    {
        Debug.Log("YMoney GetInventory Error While Sending: " + error);
    }

    /// <summary>
    /// Same rule as the YMoney handler, but it writes to yandexpayRestoreItems.
    /// </summary>
    private void onSuccessGetInventory_yandex(List<YandexPaySDK.InventoryItemData> inventoryItems)
    {
        Debug.Log("YMoney GetInventory Success");

        foreach (YandexPaySDK.InventoryItemData item in inventoryItems)
        {
            for (int i = 0; i < nonConsumableItems.Length; ++i)
            {
                if (item.item_id.Equals(nonConsumableItems[i]) && item.status.Contains("SUCCESS"))
                {
                    yandexpayRestoreItems.Add(item.item_id);
                    Debug.Log("YandexPay Restore Item: " + item.item_id);
                }
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {                
        // The random default is used only when no TestGroup is stored yet. Integer Random.Range
        // excludes 2, so a new install gets 0 or 1, and saving keeps that group on later runs.
        int _testGroup = PlayerPrefs.GetInt("TestGroup", Random.Range(0, 2));
        PlayerPrefs.SetInt("TestGroup", _testGroup);                                
        PlayerPrefs.Save();
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// When the IP_API_COUNTRY_URL environment variable is set, it overrides the default lookup
    /// address. A request error disables Xsolla; otherwise the response is lowercased and each list
    /// entry is tested as a substring of it.
    /// </summary>
    public IEnumerator getCountry(string[] coutryList)
    {
        WWW Query = new WWW(System.Environment.GetEnvironmentVariable("IP_API_COUNTRY_URL") ?? "http://ip-api.com/line/?fields=countryCode");

        yield return Query;

        if (Query.error != null)
        {
            Debug.Log("Server does not respond : " + Query.error);
            xsollaEnabled = false;
        }
        else
        {
            Debug.Log("getCountry = " + Query.text.ToLower());

            // Matching is by substring, so extra characters around the code do not block a match:
            // a response of "DE" becomes "de" and matches an entry "de".
            currentCountry = Query.text.ToLower();
            bool result = false;
            for(int i = 0; i < coutryList.Length; ++i)
            {
                Debug.Log("coutryListItem: " + coutryList[i]);
                if (currentCountry.Contains(coutryList[i]))
                {
                    result = true;
                    HeroProperties.xsollaCountry = true;
                    break;
                }
            }
            // A match sets xsollaCountry but never sets xsollaEnabled to true; only a miss changes
            // xsollaEnabled.
            if(!result)
            {
                HeroProperties.xsollaEnabled = false;
            }
        }
        Query.Dispose();
    }


    private void AuthXsolla()
    {
        // Signs in with the device name and the first 16 characters of deviceUniqueIdentifier;
        // Substring throws ArgumentOutOfRangeException if that identifier is shorter than 16
        // characters.
        MonoSingleton<XsollaAuth>.Instance.AuthViaDeviceID(Xsolla.Core.DeviceType.Android, SystemInfo.deviceName, SystemInfo.deviceUniqueIdentifier.Substring(0, 16), null, null, SuccessHandler, FailHandler);
    }

    /// <summary>
    /// Receiving a token means sign-in worked, so the catalog and inventory requests start only
    /// from here; their replies arrive in OnItemsRequestSuccess and OnGetInventoryItemsSuccess.
    /// </summary>
    private void SuccessHandler(string token)
    {
        Debug.Log("Xsolla DeviceID Auth: Token obtained");    
        xsollaAuth = true;        
        MonoSingleton<XsollaCatalog>.Instance.GetCatalog(XsollaSettings.StoreProjectId, OnItemsRequestSuccess, OnError, 50, 0, null, "long_description");
        MonoSingleton<XsollaInventory>.Instance.GetInventoryItems(XsollaSettings.StoreProjectId, OnGetInventoryItemsSuccess, OnGetInventoryItemsError, 50, 0);
    }
    private void FailHandler(Error error)
    {
        Debug.LogError($"Xsolla DeviceID Auth: Failed with error '{error}'");
        xsollaAuth = false;
    }

    /// <summary>
    /// Keeps the sku of every non-consumable inventory item, appending to xsollaRestoreItems.
    /// </summary>
    void OnGetInventoryItemsSuccess(InventoryItems inventoryItems)
    {
        foreach (InventoryItem inventoryItemReview in inventoryItems.items)
        {
            Debug.Log("Xsolla Inventory Items: " + inventoryItemReview.sku + " | IsConsumable = " + inventoryItemReview.IsConsumable());
            if (!inventoryItemReview.IsConsumable())
            {
                xsollaRestoreItems.Add(inventoryItemReview.sku);
                Debug.Log("Xsolla Restore Item: " + inventoryItemReview.sku);
            }                                   
        }
    }    

    void OnGetInventoryItemsError(Error error)
    {
        Debug.LogError("Xsolla Error message: " + error.errorMessage);
    }

    void ConsumeInventoryItemError(Error error)
    {
        Debug.Log("Xsolla Error message: " + error.errorMessage);
    }

    void ConsumeInventoryItemSuccess()
    {
        Debug.Log("===> Xsolla product consumed");
    }

    public static StoreItems xsollaStoreItems;


    /// <summary>
    /// Stores the whole catalog reply for other code to read; the loop only logs each price.
    /// </summary>
    void OnItemsRequestSuccess(StoreItems storeItems)
    {
        xsollaStoreItems = storeItems;

        foreach (StoreItem si in storeItems.items)
        {
            Debug.Log($"{si.price.amount} {si.price.currency}");
        }
    }

    /// <summary>
    /// After a failed catalog request xsollaStoreItems is null, even if an earlier request had
    /// filled it.
    /// </summary>
    void OnError(Error error)
    {
        Debug.LogError("Xsolla Error message: " + error.errorMessage);
        xsollaStoreItems = null;
    }
}
