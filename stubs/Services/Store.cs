// Stand-in for the app store's in-app billing: known prices, purchases answered by AnswerPaid, nothing to restore.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Services
{
    public static class Store
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

        // Only a test's own code sets this; the program and host never do.
        public static bool AnswerPaid = false;

        public static void Initialize(IDictionary<string, decimal> prices, string currencySymbol = "$")
        {
            if (prices == null) return;
            foreach (var p in prices)
                if (p.Key != null)
                    Store.prices[p.Key] = (currencySymbol ?? "") + p.Value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string GetPriceString(string productId) =>
            productId != null && prices.TryGetValue(productId, out var s) ? s : "";

        public static void Purchase(string productId, Action<bool> onResult) => onResult?.Invoke(AnswerPaid);

        public static void Restore(Action<IList<string>> onRestored) => onRestored?.Invoke(new List<string>());
    }
}
