/*
 * Holds plain data classes for shop and inventory items, plus a helper that returns a new random
 * GUID string.
 */
using System;

public class YandexPaySDK
{
    public class ShopItemData
    {
        public string item_id;
    }

    public class InventoryItemData
    {
        public string item_id;
        public string status;
    }

    public static string GetRandomUUID()
    {
        return Guid.NewGuid().ToString();
    }
}
