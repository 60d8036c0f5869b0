// Stand-in for the Xsolla Store inventory (Xsolla.Inventory): no one is signed in, so the inventory request fails with "not signed in".
using System;
using Xsolla.Core;

namespace Xsolla.Inventory
{
    public class XsollaInventory : MonoSingleton<XsollaInventory>
    {
        public void GetInventoryItems(string projectId, Action<InventoryItems> onSuccess, Action<Error> onError, int limit = 50, int offset = 0)
        {
            onError?.Invoke(new Error("not signed in"));
        }
    }

    public class InventoryItems
    {
        public InventoryItem[] items;
    }

    public class InventoryItem
    {
        public string sku;
        public string virtual_item_type;

        public bool IsConsumable()
        {
            return virtual_item_type == "consumable";
        }
    }
}
