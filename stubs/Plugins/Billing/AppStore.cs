// Stand-in for the app store's billing (Google Play / App Store through Unity IAP) that the game's shop asks: the store's price list,
// and a purchase that is "not paid", unless a test has written the product id as a line of the file named by STORE_PAID_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Billing
{
    public static class AppStore
    {
        public const string PaidFileVariable = "STORE_PAID_FILE";

        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "com.talrinix.game.tempest.starter", "$4.99" },
            { "com.talrinix.game.tempest.adfree", "$2.99" },
            { "com.talrinix.game.tempest.full", "$9.99" },
            { "com.talrinix.game.tempest.full.sale1", "$6.99" },
            { "com.talrinix.game.tempest.full.sale2", "$4.99" },
        };

        public static string LocalizedPrice(string productId)
        {
            string price;
            return prices.TryGetValue(productId, out price) ? price : "";
        }

        public static bool Purchase(string productId)
        {
            string file = Environment.GetEnvironmentVariable(PaidFileVariable);
            bool paid = !string.IsNullOrEmpty(file) && File.Exists(file) && Array.IndexOf(File.ReadAllLines(file), productId) >= 0;
            Debug.Log("App store: " + productId + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
