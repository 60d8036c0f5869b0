// Stand-in for the Xsolla Store catalog (Xsolla.Catalog): no one is signed in, so the catalog request fails with "not signed in".
using System;
using Xsolla.Core;

namespace Xsolla.Catalog
{
    public class XsollaCatalog : MonoSingleton<XsollaCatalog>
    {
        public void GetCatalog(string projectId, Action<StoreItems> onSuccess, Action<Error> onError, int limit = 50, int offset = 0, string locale = null, string additionalFields = "long_description")
        {
            onError?.Invoke(new Error("not signed in"));
        }
    }

    public class StoreItems
    {
        public StoreItem[] items;
    }

    public class StoreItem
    {
        public Price price;

        public class Price
        {
            public string amount;
            public string currency;
        }
    }
}
