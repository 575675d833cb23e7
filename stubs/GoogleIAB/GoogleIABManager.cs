// Stand-in for the Google IAB plugin's GoogleIABManager: the events through which the store answers, raised on a later frame by a hidden "GoogleIABManager" object that the frame loop updates.
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GoogleIABManager : MonoBehaviour {
#pragma warning disable CS0067    // the store here always supports billing and always answers a query
    public static event Action billingSupportedEvent;
    /// <summary>
    /// billingNotSupportedEvent and queryInventoryFailedEvent are never invoked in this stub, since
    /// only this class can raise them and it has no code that does, unlike the real plugin, which
    /// fires them when billing can't start on the device or an inventory query fails.
    /// </summary>
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0067
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static readonly List<KeyValuePair<int, Action>> s_pending = new List<KeyValuePair<int, Action>>();
    static GoogleIABManager s_instance;

    // Queues an answer for a later frame. When the manager's object went with the scene (Engine.Reset), answers
    // still queued for that scene are dropped.
    internal static void Post(Action answer) {
        if (!s_instance) {
            if (!ReferenceEquals(s_instance, null)) s_pending.Clear();
            s_instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
        }
        s_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    void Update() {
        if (s_instance != this) return;
        foreach (var item in s_pending.ToArray()) {
            if (item.Key >= Time.frameCount) continue;
            s_pending.Remove(item);
            try {
                item.Value();
            } catch (Exception e) {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    internal static void RaiseBillingSupported() {
        billingSupportedEvent?.Invoke();
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        queryInventorySucceededEvent?.Invoke(purchases, skus);
    }

    internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature) {
        purchaseCompleteAwaitingVerificationEvent?.Invoke(purchaseData, signature);
    }

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase) {
        purchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void RaisePurchaseFailed(string error, int response) {
        purchaseFailedEvent?.Invoke(error, response);
    }

    internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) {
        consumePurchaseSucceededEvent?.Invoke(purchase);
    }

    internal static void RaiseConsumePurchaseFailed(string error) {
        consumePurchaseFailedEvent?.Invoke(error);
    }
}
