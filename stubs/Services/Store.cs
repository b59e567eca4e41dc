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

        public static void Initialize(IDictionary<string, decimal> prices)
        {
            foreach (var p in prices)
                Store.prices[p.Key] = "$" + p.Value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string GetPriceString(string productId) => prices.TryGetValue(productId, out var s) ? s : "";

        public static void Purchase(string productId, Action<bool> onResult) => onResult(AnswerPaid);

        public static void Restore(Action<IList<string>> onRestored) => onRestored(new List<string>());
    }
}
