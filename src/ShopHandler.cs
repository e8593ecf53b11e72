/*
 * Keeps the saved list of owned in-app products in step with the product manager and applies what
 * ownership unlocks. Messages drive it. A product request success rebuilds the owned list from all
 * known purchases, and a single purchase success adds one product. Purchase and restore requests
 * are passed on to the ProductManager. Each change is saved through the SavegameManager, then
 * ApplyOwnedProducts hides ads or reveals achievements, and an OwnedProductsUpdatedMessage is
 * queued.
 */
using UnityEngine;

using game;


public class ShopHandler : MonoBehaviour
{
    void Start()
    {
        RegisterMessages();
    }

    private void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Register<RequestProductsSucceededMessage>(this, HandleRequestProductsSucceededMessage);
            messageCenter.Register<PurchaseRequestMessage>(this, HandlePurchaseRequestMessage);
            messageCenter.Register<PurchaseSucceededMessage>(this, HandlePurchaseSucceededMessage);
            messageCenter.Register<RestorePurchasesMessage>(this, HandleRestorePurchasesMessage);
        }
    }

    private void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Deregister<RequestProductsSucceededMessage>(this);
            messageCenter.Deregister<PurchaseRequestMessage>(this);
            messageCenter.Deregister<PurchaseSucceededMessage>(this);
            messageCenter.Deregister<RestorePurchasesMessage>(this);
        }
    }

    private void UpdateOwnedProducts()
    {
        // The owned list is rebuilt from scratch, so products missing from pm.purchases are
        // dropped from the savegame.
        GameContext.gameSettings.products.Clear();

        ProductManager pm = GameContext.productManager;
        IABPurchase[] purchases = pm.purchases;

        foreach (IABPurchase purchase in purchases)
        {
            ProductType productType = pm.GetProductType(purchase.productId);
            // A product type is added only while GameHelper.OwnsProduct returns false for it.
            if (!GameHelper.OwnsProduct(productType))
            {
                GameContext.gameSettings.products.Add(productType);
            }
        }

        // Saving comes before ApplyOwnedProducts and the update message, so the stored list
        // already matches what they act on.
        GameContext.savegameManager.Save();

        ApplyOwnedProducts();

        //NOTE: Add OwnedProductsUpdatedMessage to queue
        GameContext.messageDispatcher.AddMessage<OwnedProductsUpdatedMessage>();
    }

    /// <summary>
    /// Applies the effects of the two product types independently and runs again after every
    /// ownership update, so each effect call can repeat.
    /// </summary>
    private void ApplyOwnedProducts()
    {
        if (GameHelper.OwnsProduct(ProductType.AdsFree))
        {
            GameContext.adManager.HideBanner();
            GameContext.achievementManager.UpdateSecret(AchievementName.SecretDevSupport);
            GameContext.achievementManager.RevealAchievement(AchievementName.SecretCopyright);
            GameContext.achievementManager.RevealAchievement(AchievementName.SecretLuckyNumber);
        }

        if (GameHelper.OwnsProduct(ProductType.MultiplierBoost))
        {
            GameContext.achievementManager.RevealBoostAchievements();
        }
    }

    private bool HandleRequestProductsSucceededMessage(IMessageProvider provider)
    {
        UpdateOwnedProducts();
        return true;
    }

    private bool HandleRestorePurchasesMessage(IMessageProvider provider)
    {
        GameContext.productManager.RestorePurchases();
        return true;
    }

    private bool HandlePurchaseRequestMessage(IMessageProvider provider)
    {
        PurchaseRequestMessage message = provider.GetMessage<PurchaseRequestMessage>();
        ProductType productType = message.productType;

        GameContext.productManager.PurchaseProduct(productType);

        return true;
    }

    private bool HandlePurchaseSucceededMessage(IMessageProvider provider)
    {
        PurchaseSucceededMessage message = provider.GetMessage<PurchaseSucceededMessage>();
        ProductType productType = message.productType;

        // Update savegame.
        if (!GameHelper.OwnsProduct(productType))
        {
            // Saving and the update message happen only when the product is not yet owned, so a
            // repeated success message for an owned product skips them.
            GameContext.gameSettings.products.Add(productType);
            GameContext.savegameManager.Save();
            
			//NOTE: Add OwnedProductsUpdatedMessage to queue
			GameContext.messageDispatcher.AddMessage<OwnedProductsUpdatedMessage>();
		}

        // Enable boost.
        if (productType == ProductType.MultiplierBoost && GameHelper.OwnsProduct(ProductType.MultiplierBoost))
        {
            // Boost is enabled only for the multiplier boost product, and only when ownership
            // holds after the add above.
            GameContext.gameSettings.boostEnabled = true;
        }

        // Analytics.
        if (message.transactionState == IABTransactionState.Purchased)
        {
            // Only transactions in the Purchased state are logged for analytics; other states
            // still update ownership above.
            switch (productType)
            {
                case ProductType.AdsFree:
                    GameHelper.LogEvent(EventCategory.Purchase, EventAction.AdsFree);
                    break;
                case ProductType.MultiplierBoost:
                    GameHelper.LogEvent(EventCategory.Purchase, EventAction.MultiplierBoost);
                    break;
            }
        }

        ApplyOwnedProducts();

        return true;
    }
}
