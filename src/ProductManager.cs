/*
 * Wraps one billing service that Initialize creates. It subscribes to three events before
 * initializing the service, and asks for both product ids once billing is reported as supported
 * and again on restore. It turns request and purchase results into messages on the game's
 * dispatcher. Before Initialize the getters return empty arrays and NotRequested, and the purchase
 * and restore calls do nothing.
 */
using UnityEngine;

using game;

/// <summary>
/// The game's in-app products on top of the billing service: starts it once, asks for the products
/// when billing is supported, and turns its answers into RequestProductsSucceededMessage and
/// PurchaseSucceededMessage.
/// </summary>
public class ProductManager : MonoBehaviour
{
    public const string AdsFreeProductId = "ads_free";
    public const string MultiplierBoostProductId = "multiplier_boost";

    /// <summary>
    /// Every product request sends both ids.
    /// </summary>
    private static readonly string[] ProductIds = { AdsFreeProductId, MultiplierBoostProductId };

    /// <summary>
    /// The store's licence key, a setting; left empty here.
    /// </summary>
    public string billingKey = string.Empty;

    private GoogleBillingService m_billingService;

    public IABPurchase[] purchases
    {
        // A new empty array on each read before Initialize.
        get { return m_billingService != null ? m_billingService.purchases : new IABPurchase[0]; }
    }

    public IABProduct[] products
    {
        get { return m_billingService != null ? m_billingService.products : new IABProduct[0]; }
    }

    public IABRequestState requestState
    {
        get { return m_billingService != null ? m_billingService.requestState : IABRequestState.NotRequested; }
    }

    public void Initialize()
    {
        // Later calls keep the first service and its subscriptions.
        if (m_billingService != null)
        {
            return;
        }

        m_billingService = new GoogleBillingService();
        // The handlers are attached before Initialize, so any event raised while it runs reaches
        // them.
        m_billingService.billingSupportedEvent += OnBillingSupported;
        m_billingService.requestSucceededEvent += OnRequestSucceeded;
        m_billingService.purchaseSucceededEvent += OnPurchaseSucceeded;
        m_billingService.Initialize(billingKey);
    }

    public ProductType GetProductType(string productId)
    {
        switch (productId)
        {
            case AdsFreeProductId:
                return ProductType.AdsFree;
            case MultiplierBoostProductId:
                return ProductType.MultiplierBoost;
        }
        // Any id other than the two constants maps to None.
        return ProductType.None;
    }

    private string GetProductId(ProductType productType)
    {
        switch (productType)
        {
            case ProductType.AdsFree:
                return AdsFreeProductId;
            case ProductType.MultiplierBoost:
                return MultiplierBoostProductId;
        }
        // None maps to an empty id, which PurchaseProduct passes on unchanged.
        return string.Empty;
    }

    public void PurchaseProduct(ProductType productType)
    {
        if (m_billingService != null)
        {
            m_billingService.PurchaseProduct(GetProductId(productType));
        }
    }

    /// <summary>
    /// Asks the store again for the owned purchases.
    /// </summary>
    public void RestorePurchases()
    {
        // Does nothing until Initialize has created the service.
        if (m_billingService != null)
        {
            m_billingService.RestorePurchases();
            m_billingService.RequestProducts(ProductIds);
        }
    }

    private void OnBillingSupported()
    {
        // The first product request happens here, after support is reported, not in Initialize.
        m_billingService.RequestProducts(ProductIds);
    }

    private void OnRequestSucceeded()
    {
        // No fields are set on this message; the results are read through the products and
        // purchases getters.
        GameContext.messageDispatcher.AddMessage<RequestProductsSucceededMessage>();
    }

    private void OnPurchaseSucceeded(string productId, IABTransactionState transactionState)
    {
        PurchaseSucceededMessage message = GameContext.messageDispatcher.AddMessage<PurchaseSucceededMessage>();
        // An id outside the two constants arrives as ProductType.None, still carrying the store's
        // transaction state.
        message.productType = GetProductType(productId);
        message.transactionState = transactionState;
    }

    private void OnDestroy()
    {
        if (m_billingService != null)
        {
            // The service is shut down only if Initialize ran.
            m_billingService.Shutdown();
        }
    }
}
