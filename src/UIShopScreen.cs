/*
 * Runs the shop screen through messages. Open and close messages switch the root object and
 * m_active together, and opening also refreshes both price labels and logs the shop screen to
 * analytics. The labels are refilled again whenever products are received or owned products
 * change, from the ProductManager's request state and product list. The buttons never call the
 * store: they queue purchase or restore messages and a click sound. The back key only closes the
 * shop while it is open, by queuing a CloseShopMessage that returns through
 * HandleCloseShopMessage.
 */
using UnityEngine;
using UnityEngine.UI;

using game;

/// <summary>
/// The shop: shown between OpenShopMessage and CloseShopMessage, with each product's store price;
/// its buy and restore buttons send PurchaseRequestMessage and RestorePurchasesMessage; the back key
/// closes it.
/// </summary>
public class UIShopScreen : MonoBehaviour
{
    #region Public Fields

    public GameObject root;
    public Text adsFreePriceLabel;
    public Text multiplierBoostPriceLabel;

    #endregion
    #region Private Fields

    /// <summary>
    /// Follows root's visibility as last set by the open and close handlers, and is read by
    /// isActive and the escape handler.
    /// </summary>
    private bool m_active;

    #endregion
    #region Properties

    public bool isActive { get { return m_active; } }

    #endregion
    #region Button Methods

    public void OnBuyAdsFreeButtonPressed()
    {
        RequestPurchase(ProductType.AdsFree);
    }

    public void OnBuyMultiplierBoostButtonPressed()
    {
        RequestPurchase(ProductType.MultiplierBoost);
    }

    public void OnRestorePurchasesButtonPressed()
    {
        GameContext.messageDispatcher.AddMessage<RestorePurchasesMessage>();

        GameHelper.PlayButtonSound();
    }

    #endregion
    #region MonoBehaviour Methods

    void Start()
    {
        RegisterMessages();
    }

    #endregion
    #region Private Methods

    void RegisterMessages()
    {
        MessageCenter messageCenter = GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Register<OpenShopMessage>(this, HandleOpenShopMessage);
            messageCenter.Register<CloseShopMessage>(this, HandleCloseShopMessage);
            // Both product messages go to one handler, because either one only means the prices
            // need re-reading.
            messageCenter.Register<RequestProductsSucceededMessage>(this, HandleProductsChangedMessage);
            messageCenter.Register<OwnedProductsUpdatedMessage>(this, HandleProductsChangedMessage);
            messageCenter.Register<EscapeMessage>(this, HandleEscapeMessage);
        }
    }

    void DeregisterMessages()
    {
        MessageCenter messageCenter = GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Deregister<OpenShopMessage>(this);
            messageCenter.Deregister<CloseShopMessage>(this);
            messageCenter.Deregister<RequestProductsSucceededMessage>(this);
            messageCenter.Deregister<OwnedProductsUpdatedMessage>(this);
            messageCenter.Deregister<EscapeMessage>(this);
        }
    }

    void RequestPurchase(ProductType productType)
    {
        // The dispatcher hands back the message it queued, so the product type is written into
        // that same instance after queuing.
        PurchaseRequestMessage message = GameContext.messageDispatcher.AddMessage<PurchaseRequestMessage>();
        message.productType = productType;

        GameHelper.PlayButtonSound();
    }

    void UpdatePrices()
    {
        adsFreePriceLabel.text = GetPrice(ProductManager.AdsFreeProductId);
        multiplierBoostPriceLabel.text = GetPrice(ProductManager.MultiplierBoostProductId);
    }

    /// <summary>
    /// The store's price, n/a for a product the store does not list, or the connection error when
    /// the request failed.
    /// </summary>
    string GetPrice(string productId)
    {
        ProductManager productManager = GameContext.productManager;
        // A failed request takes priority over any listed products, so both labels show the error
        // text, not stale prices.
        if (productManager.requestState == IABRequestState.Failed)
        {
            return Constants.requestFailed;
        }

        // This is a linear search by id, and the first match wins if ids repeat. For example, with
        // an empty list and a state other than Failed, both labels read notAvailable.
        foreach (IABProduct product in productManager.products)
        {
            if (product.productId == productId)
            {
                return product.price;
            }
        }

        return Constants.notAvailable;
    }

    #endregion
    #region Message Handlers

    bool HandleOpenShopMessage(IMessageProvider provider)
    {
        root.SetActive(true);
        m_active = true;
        UpdatePrices();

        GameHelper.LogScreen(EventScreen.Shop);

        return true;
    }

    bool HandleCloseShopMessage(IMessageProvider provider)
    {
        root.SetActive(false);
        m_active = false;

        return true;
    }

    bool HandleProductsChangedMessage(IMessageProvider provider)
    {
        UpdatePrices();
        return true;
    }

    bool HandleEscapeMessage(IMessageProvider provider)
    {
        if (m_active)
        {
            // Closing by key goes through the same message as any other close, so root and
            // m_active are reset in one place.
            GameContext.messageDispatcher.AddMessage<CloseShopMessage>();
        }

        return true;
    }

    #endregion
}
