/*
 * Starter pack contents and purchase grant: a unique ship, four other items and a gold amount.
 * ItemsString joins them for display. BuyStarterPack adds the items to the saved profile, shows a
 * +1 notice for each item granted, then credits the gold and reports it to analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarterPackLogic
{
    private static string uniqueItems = "ShipS3";

    private static string otherItems = "Hull03;Sails02;Guns02;Zoom03";

    private static int gold = 35000;

    /// <summary>
    /// With the values here this yields "ShipS3;Hull03;Sails02;Guns02;Zoom03;Gold35000". The other
    /// items and the gold are appended only after a non-empty unique part.
    /// </summary>
    public static string ItemsString
    {
        get
        {
            string text = uniqueItems;
            if (text != "" && otherItems != "")
            {
                text = text + ";" + otherItems;
            }
            if (text != "" && gold > 0)
            {
                text = text + ";Gold" + gold;
            }
            return text;
        }
    }

    private static void AddItems(SaveDataProfile profile, string items, bool isUniqueItems)
    {
        string[] array = items.Split(';');
        for (int i = 0; i < array.Length; i++)
        {
            string name = array[i];
            Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
            // Unique items are added only if the profile holds none, so a repeat purchase does not
            // duplicate them; other items always add one. Unknown names are skipped.
            if (tovar != null && (!isUniqueItems || profile.GetTowarCountUNIVERSAL(tovar._SysIndex) <= 0))
            {
                profile.AddTovarUNIVERSAL(tovar._SysIndex, 1);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, isSprite: false, "+1", tovar.NeedRotateIcon);
            }
        }
    }

    public static void BuyStarterPack(SaveDataPurchases data)
    {
        ConfigPanel singleton = ConfigPanel.Singleton;
        List<Tovar> tovars = ConfigPanel.Singleton.TowarListLoad.Tovars;
        SaveDataProfile profile = SavesManager.Profile;
        AddItems(profile, uniqueItems, isUniqueItems: true);
        AddItems(profile, otherItems, isUniqueItems: false);
        if (gold > 0)
        {
            // The gold is credited without being counted as earned.
            SavesManager.Profile.ChangePiastres(gold, showError: true, addToEarned: false);
            Analytics.singletone.EventPiastrIn("StarterPack", gold.ToString());
        }
    }

    /// <summary>
    /// Always returns false and leaves its ref arguments unchanged.
    /// </summary>
    public static bool CreateBundleWindowLogic(BundleInfo bundleInfo, ref string desc, ref string items, ref bool isShowedStartPackInSession)
    {
        return false;
    }
}
