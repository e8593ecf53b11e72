/*
 * Wraps the Prime31 Google in-app billing plugin behind game.IIABService and defines the plain
 * product and purchase records it hands out. Initialize stores the key, subscribes to
 * GoogleIABManager events and starts the plugin. Billing counts as unsupported until the plugin
 * reports support, and only then can RequestProducts query the inventory. A successful query
 * replaces the cached product and purchase lists; PurchaseProduct checks ids against these lists,
 * and the properties copy them out. Each completed purchase is reported to listeners, either as a
 * new purchase or as restored when the product was already in the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

namespace game
{
    /// <summary>
    /// Holds product details copied from a store SKU; title holds the shortened title produced by
    /// CleanProductTitle.
    /// </summary>
    public class IABProduct
    {
        public string productId { get; set; }

        public string title { get; set; }
        public string price { get; set; }
        public string description { get; set; }

        public IABProduct()
        {
        }
    }

    /// <summary>
    /// Records only the product id of an owned or just-bought product.
    /// </summary>
    public class IABPurchase
    {
        public string productId { get; set; }

        public IABPurchase(string productId)
        {
            this.productId = productId;
        }
    }
}
    
/// <summary>
/// Each of the three events below is raised only after the matching state or list has been updated.
/// </summary>
public class GoogleBillingService : game.IIABService
{
    public delegate void BillingSupportedEvent();
    public event BillingSupportedEvent billingSupportedEvent;

    public delegate void RequestSucceededEvent();
    public event RequestSucceededEvent requestSucceededEvent;

    public delegate void PurchaseSucceededEvent(string productId, game.IABTransactionState transactionState);
    public event PurchaseSucceededEvent purchaseSucceededEvent;

    public game.IABBillingState billingState { get; private set; }
    public game.IABRequestState requestState { get; private set; }

    /// <summary>
    /// ToArray builds a new array on each read, so callers cannot change the cached list, though
    /// the IABProduct objects inside it are shared.
    /// </summary>
    public game.IABProduct[] products
    {
        get
        {
            return m_products.ToArray();
        }
    }

    public game.IABPurchase[] purchases
    {
        get
        {
            return m_purchases.ToArray();
        }
    }

    /// <summary>
    /// m_key is empty until Initialize, and ReInit passes it to GoogleIAB.init.
    /// </summary>
    private string m_key;
    private List<game.IABProduct> m_products;
    private List<game.IABPurchase> m_purchases;

    public GoogleBillingService()
    {
        billingState = game.IABBillingState.BillingNotSupported;
        requestState = game.IABRequestState.NotRequested;

        m_key = string.Empty;
        m_products = new List<game.IABProduct>();
        m_purchases = new List<game.IABPurchase>();
    }

    /// <summary>
    /// The nine handlers are attached before ReInit calls GoogleIAB.init, so they are in place for
    /// the plugin's first callbacks. Shutdown removes the same nine.
    /// </summary>
    public void Initialize(string key)
    {
        m_key = key;

        GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;

        ReInit();
    }

    public void Shutdown()
    {
        GoogleIABManager.billingSupportedEvent -= OnBillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= OnPurchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;

        // Unbinding happens after every handler has been removed.
        GoogleIAB.unbindService();
    }
        
    /// <summary>
    /// Resetting billingState makes RequestProducts refuse to run until OnBillingSupportedEvent
    /// fires again after this init.
    /// </summary>
    public void ReInit()
    {
        billingState = game.IABBillingState.BillingNotSupported;
        GoogleIAB.init(m_key);
    }

    /// <summary>
    /// There are three cases. If billing is unsupported, nothing happens. If the id array is null
    /// or empty, requestState becomes NotRequested and no query runs. Otherwise a query starts
    /// unless one is already Requesting, so repeated calls during a pending query are dropped.
    /// After Failed or Succeeded, a new query can start.
    /// </summary>
    public void RequestProducts(string[] productIds)
    {
        if (billingState != game.IABBillingState.BillingSupported) {
            return;
        }

        if (productIds != null && productIds.Length > 0) { 
            if (requestState != game.IABRequestState.Requesting) {
                GoogleIAB.queryInventory(productIds);
                requestState = game.IABRequestState.Requesting;
            }
        } else {
            requestState = game.IABRequestState.NotRequested;
        }
    }

    /// <summary>
    /// Only ids found in the last inventory result reach the plugin. An unknown id, or any id
    /// before a successful RequestProducts, does nothing.
    /// </summary>
    public void PurchaseProduct(string productId)
    {
        foreach (game.IABProduct product in m_products) {
            if (productId == product.productId) {
                GoogleIAB.purchaseProduct(productId);
            }
        }
    }

    public void RestorePurchases()
    {
    }

    /// <summary>
    /// Keeps the text before the first " (" and trims it, so "Gold Pack (Game)" gives "Gold Pack".
    /// A null title, or one with no " (", gives an empty string.
    /// </summary>
    private string CleanProductTitle(string productTitle)
    {
        if (productTitle != null) {
            int splitIndex = productTitle.IndexOf(" (");
            if (splitIndex != -1) {
                return productTitle.Substring(0, splitIndex).Trim();
            }
        }
        return string.Empty;
    }

    private void OnBillingSupportedEvent()
    {
        billingState = game.IABBillingState.BillingSupported;

        if (billingSupportedEvent != null) {
            billingSupportedEvent();
        }
    }

    private void OnBillingNotSupportedEvent(string error)
    {
        billingState = game.IABBillingState.BillingNotSupported;   
    }

    /// <summary>
    /// Both lists are cleared and rebuilt from this result, so products the query no longer returns
    /// disappear. The purchase list takes the product id of each purchase the plugin returned.
    /// </summary>
    private void OnQueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        m_products.Clear();
        foreach (GoogleSkuInfo skuInfo in skus) {
            game.IABProduct product = new game.IABProduct();
            product.title = CleanProductTitle(skuInfo.title);
            product.price = skuInfo.price;
            product.description = skuInfo.description;
            product.productId = skuInfo.productId;
            m_products.Add(product);
        }
        m_purchases.Clear();
        foreach (GooglePurchase purchase in purchases) {
            game.IABPurchase iab = new game.IABPurchase(purchase.productId);
            m_purchases.Add(iab);          
        }
        requestState = game.IABRequestState.Succeeded;

        if (requestSucceededEvent != null) {
            requestSucceededEvent();
        }
    }

    private void OnQueryInventoryFailedEvent(string error)
    {
        // Failed ends the Requesting state, so the next RequestProducts call can query again.
        requestState = game.IABRequestState.Failed;
    }

    private void OnPurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    private void OnPurchaseSucceededEvent(GooglePurchase purchase)
    {
        // Only the Purchased state is recorded; any other state returns without raising
        // purchaseSucceededEvent.
        if (purchase.purchaseState != GooglePurchase.GooglePurchaseState.Purchased) {
            return;
        }

        // A product already in m_purchases, whether from the inventory or an earlier callback, is
        // not added twice and is reported as Restored. For example, an id the last query listed as
        // owned gives Restored, while a new id is added and reported as Purchased.
        bool alreadyPurchased = false;
        foreach (game.IABPurchase iabPurchase in m_purchases) {
            if (iabPurchase.productId == purchase.productId) {
                alreadyPurchased = true;
                break;
            }
        }
        if (!alreadyPurchased) {
            m_purchases.Add(new game.IABPurchase(purchase.productId));
        }

        if (purchaseSucceededEvent != null) {
            purchaseSucceededEvent(purchase.productId, alreadyPurchased ? 
                game.IABTransactionState.Restored : game.IABTransactionState.Purchased);
        }
    }

    private void OnPurchaseFailedEvent(string error, int response)
    {
    }

    private void OnConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    private void OnConsumePurchaseFailedEvent(string error)
    {
    }
}
