// Stand-in for the Google IAB plugin's GooglePurchase: one purchase as the store reports it (product, token, package).
using System;
using System.Collections.Generic;

public class GooglePurchase {
    // Reads the keys "productId", "purchaseToken" and "packageName"; a missing key leaves its value null.
    public GooglePurchase(Dictionary<string, object> dict) {
        productId = Read(dict, "productId");
        purchaseToken = Read(dict, "purchaseToken");
        packageName = Read(dict, "packageName");
    }

    public string productId { get; private set; }
    public string purchaseToken { get; private set; }
    public string packageName { get; private set; }

    static string Read(Dictionary<string, object> dict, string key) {
        return dict != null && dict.TryGetValue(key, out object v) && v != null ? Convert.ToString(v) : null;
    }

    public override string ToString() {
        return "<GooglePurchase> productId: " + productId + ", purchaseToken: " + purchaseToken + ", packageName: " + packageName;
    }
}
