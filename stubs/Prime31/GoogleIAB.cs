// Stand-in for Prime31's Google billing (in-app purchase) plug-in. The billing service is not rebuilt:
// billing is supported, the product catalogue is set by the host, and every purchase answers unpaid
// (purchase failed) unless a test's own call made the product owned. No key is checked or made.
// Every answer comes on a later frame (Engine.Defer), and every request and answer prints one line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId { get; set; }
        public string title { get; set; }
        public string price { get; set; }
        public string description { get; set; }

        public GoogleSkuInfo(string productId, string title, string price, string description)
        {
            this.productId = productId;
            this.title = title;
            this.price = price;
            this.description = description;
        }
    }

    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased
        }

        public string productId { get; set; }
        public GooglePurchaseState purchaseState { get; set; }

        public GooglePurchase(string productId, GooglePurchaseState purchaseState)
        {
            this.productId = productId;
            this.purchaseState = purchaseState;
        }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null)
            {
                billingSupportedEvent();
            }
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null)
            {
                queryInventorySucceededEvent(purchases, skus);
            }
        }

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null)
            {
                purchaseSucceededEvent(purchase);
            }
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null)
            {
                purchaseFailedEvent(error, response);
            }
        }
    }

    public static class GoogleIAB
    {
        /// <summary>
        /// Response code of a purchase the user cancelled (here: never paid).
        /// </summary>
        private const int UserCancelledResponse = 1;

        private static List<GoogleSkuInfo> s_catalogue = new List<GoogleSkuInfo>();
        private static HashSet<string> s_granted = new HashSet<string>();

        static GoogleIAB()
        {
            // The catalogue and the grants last until Engine.Reset clears both; in the real
            // plug-in, product data comes from Google Play instead.
            Engine.onReset += Reset;
        }

        /// <summary>
        /// Host: sets the products the store knows (replaces any earlier catalogue).
        /// </summary>
        public static void SetCatalogue(params GoogleSkuInfo[] skus)
        {
            s_catalogue.Clear();
            if (skus != null)
            {
                s_catalogue.AddRange(skus);
            }
        }

        /// <summary>
        /// Tests only: the store treats the product as paid from now on.
        /// </summary>
        public static void GrantPurchase(string sku)
        {
            s_granted.Add(sku);
        }

        public static void init(string publicKey)
        {
            Debug.Log("[billing] init");
            // publicKey is never read, and every call reports billing as supported, so
            // billingNotSupportedEvent is never raised.
            Engine.Defer(delegate
            {
                Debug.Log("[billing] billing supported");
                GoogleIABManager.RaiseBillingSupported();
            });
        }

        public static void unbindService()
        {
            // This only prints: no service connection is held here, so nothing is unbound.
            Debug.Log("[billing] unbind service");
        }

        public static void queryInventory(string[] skus)
        {
            string[] asked = skus != null ? (string[])skus.Clone() : new string[0];
            Debug.Log("[billing] query inventory " + string.Join(", ", asked));
            Engine.Defer(delegate
            {
                // No request reaches Google Play: products come only from SetCatalogue, ownership
                // comes only from GrantPurchase, and queryInventoryFailedEvent is never raised.
                List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
                List<GooglePurchase> owned = new List<GooglePurchase>();
                List<string> seen = new List<string>();
                foreach (string sku in asked)
                {
                    if (sku == null || seen.Contains(sku))
                    {
                        continue;
                    }
                    seen.Add(sku);
                    GoogleSkuInfo info = Find(sku);
                    if (info != null)
                    {
                        found.Add(info);
                    }
                    if (s_granted.Contains(sku))
                    {
                        owned.Add(new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased));
                    }
                }

                List<string> foundIds = new List<string>();
                foreach (GoogleSkuInfo info in found)
                {
                    foundIds.Add(info.productId + " " + info.price);
                }
                List<string> ownedIds = new List<string>();
                foreach (GooglePurchase purchase in owned)
                {
                    ownedIds.Add(purchase.productId);
                }
                Debug.Log("[billing] query inventory succeeded: products [" + string.Join(", ", foundIds) +
                          "] owned [" + string.Join(", ", ownedIds) + "]");
                GoogleIABManager.RaiseQueryInventorySucceeded(owned, found);
            });
        }

        public static void purchaseProduct(string sku)
        {
            Debug.Log("[billing] purchase " + sku);
            Engine.Defer(delegate
            {
                // No purchase screen is shown and nothing is charged;
                // purchaseCompleteAwaitingVerificationEvent is never raised, and a success goes
                // straight to purchaseSucceededEvent.
                if (sku != null && s_granted.Contains(sku))
                {
                    Debug.Log("[billing] purchase succeeded " + sku);
                    GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased));
                }
                else
                {
                    string error = "User cancelled: the purchase of " + sku + " was not paid";
                    Debug.Log("[billing] purchase failed " + sku + ": not paid (response " + UserCancelledResponse + ")");
                    GoogleIABManager.RaisePurchaseFailed(error, UserCancelledResponse);
                }
            });
        }

        private static GoogleSkuInfo Find(string sku)
        {
            foreach (GoogleSkuInfo info in s_catalogue)
            {
                if (info != null && info.productId == sku)
                {
                    return info;
                }
            }
            return null;
        }

        private static void Reset()
        {
            s_catalogue.Clear();
            s_granted.Clear();
        }
    }
}
