// Stand-in for the Google IAB plugin's GoogleIAB: the store. It takes no payment, so it answers UNPAID: every purchase fails, the inventory holds no purchases.
//
// FOR TESTS ONLY: GoogleIAB.TestSetNextPurchasePaid(sku) is the one way to get a paid purchase. Called by a test, it makes
// the next purchaseProduct of that sku succeed (purchaseSucceededEvent with a GooglePurchase whose purchaseToken starts
// with "test-paid-"). Nothing else (no setting, no environment variable, no start option) makes a purchase paid, and the
// game must never call it.
//
// The answers come as GoogleIABManager's events on a later frame, as the plugin's answers come from the store.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB {
    // The response code that a failed purchase reports: a general billing error (not "user canceled").
    const int ResponseError = 6;
    // The response code that a failed consume reports: the item is not owned.
    const int ResponseItemNotOwned = 8;

    static bool s_billing_supported;
    static string s_next_paid_sku;              // set by TestSetNextPurchasePaid only
    static int s_paid_count;
    static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

    // Starts billing: the store answers billingSupportedEvent.
    public static void init(string publicKey) {
        Debug.Log("GoogleIAB: init");
        GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
    }

    // What the game last set with setBillingSupported.
    public static bool isBillingSupported() {
        return s_billing_supported;
    }

    public static void setBillingSupported(bool supported) {
        s_billing_supported = supported;
    }

    // Answers queryInventorySucceededEvent: no purchases, and each sku asked for as a product on sale. The store
    // here knows no prices, so the price is empty.
    public static void queryInventory(string[] skus) {
        Debug.Log("GoogleIAB: queryInventory " + (skus == null ? "" : string.Join(",", skus)));
        var purchases = new List<GooglePurchase>();
        var infos = new List<GoogleSkuInfo>();
        if (skus != null) {
            foreach (string sku in skus) infos.Add(new GoogleSkuInfo(sku, string.Empty));
        }
        GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
    }

    // Answers purchaseFailedEvent: nobody pays here. Only after a test's TestSetNextPurchasePaid(sku) does the next
    // purchase of that sku answer purchaseCompleteAwaitingVerificationEvent and purchaseSucceededEvent instead.
    public static void purchaseProduct(string sku) {
        if (sku != null && sku == s_next_paid_sku) {
            s_next_paid_sku = null;
            s_paid_count++;
            var data = new Dictionary<string, object> {
                { "productId", sku },
                { "purchaseToken", "test-paid-" + sku + "-" + s_paid_count },
                { "packageName", string.Empty }
            };
            var purchase = new GooglePurchase(data);
            s_owned.Add(purchase);
            string json = JsonSerializer.Serialize(data);
            Debug.Log("GoogleIAB: purchase of " + sku + " paid (set by a test)");
            GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(json, string.Empty));
            GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
            return;
        }
        string error = "Purchase of " + sku + " not paid: this store takes no payment";
        Debug.Log("GoogleIAB: " + error);
        GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed(error, ResponseError));
    }

    // Uses up an owned purchase of that sku (consumePurchaseSucceededEvent), else consumePurchaseFailedEvent.
    public static void consumeProduct(string sku) {
        GooglePurchase owned = s_owned.Find(p => p.productId == sku);
        if (owned == null) {
            string error = "Consume of " + sku + " failed: not owned (response " + ResponseItemNotOwned + ")";
            Debug.Log("GoogleIAB: " + error);
            GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed(error));
            return;
        }
        s_owned.Remove(owned);
        Debug.Log("GoogleIAB: consumed " + sku);
        GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(owned));
    }

    // FOR TESTS ONLY (see the top of this file): the next purchaseProduct of this sku is paid. One purchase only; a
    // second call replaces the sku set before.
    public static void TestSetNextPurchasePaid(string sku) {
        if (string.IsNullOrEmpty(sku)) throw new ArgumentException("A sku is needed.", nameof(sku));
        s_next_paid_sku = sku;
    }
}
