// The shop: the store's answers, owned products and what they change, the shop screen, ads and the
// head-start boost.
using System.Linq;
using game;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Purchases go through the GoogleIAB stub in Prime31. Its answers can be set with GrantPurchase
/// and SetCatalogue before a screen button is pressed.
/// </summary>
public class ShopTests
{
    static UIShopScreen shop { get { return Play.Find<UIShopScreen>(); } }

    /// <summary>
    /// Unless a purchase has been granted, the store stub answers every purchase as not paid, so
    /// nothing is added to the live or saved products.
    /// </summary>
    [Fact]
    public void APurchaseIsAnsweredUnpaidAndOwnsNothing()
    {
        using (Play play = new Play())
        {
            var lines = play.Lines("press ShopButton", "press BuyAdsFreeButton", "wait 0.2");
            Assert.Contains("[billing] purchase ads_free", lines);
            Assert.Contains("[billing] purchase failed ads_free: not paid (response 1)", lines);
            Assert.Empty(Play.settings.products);
            Assert.Empty(play.saved.products);
        }
    }

    /// Owned products are saved and applied: no ads, and the head-start boost, which also needs
    /// its button on.
    [Fact]
    public void OwnedProductsAreSavedAndApplied()
    {
        using (Play play = new Play())
        {
            // The grants must come before the buy buttons are pressed, so that the stub answers
            // both purchases as paid.
            GoogleIAB.GrantPurchase(ProductManager.AdsFreeProductId);
            GoogleIAB.GrantPurchase(ProductManager.MultiplierBoostProductId);
            var lines = play.Lines("press ShopButton", "press BuyAdsFreeButton", "press BuyMultiplierBoostButton", "wait 0.2", "focus off");

            // The products are saved in the order they were bought.
            Assert.Equal(new[] { ProductType.AdsFree, ProductType.MultiplierBoost }, play.saved.products);
            Assert.True(Play.settings.boostEnabled);
            Assert.Contains("[analytics] event Purchase AdsFree label= value=0", lines);
            Assert.Contains("[analytics] event Purchase MultiplierBoost label= value=0", lines);
            // Among the ad lines, the last must hide the banner, so an ad shown earlier does not
            // stay up.
            Assert.Contains("[ads] hide banner", lines.Where(l => l.StartsWith("[ads]")).Last());
            Assert.Contains("[play games] unlock achievement SecretDevSupport", lines);
            Assert.Contains("[play games] reveal achievement SecretLuckyNumber", lines);
            Assert.Contains("[play games] reveal achievement Boost6x", lines);

            UIBoostButton button = Play.Find<UIBoostButton>();
            play.Do("press BoostButton");
            // Each press toggles the boost. The sprite name reflects both that state and the
            // current skin.
            Assert.Equal("boostOff_bright", button.image.sprite.name);
            play.Do("press BoostButton");
            Assert.Equal("boostOn_bright", button.image.sprite.name);

            // Neither banner nor interstitial in the game, and the pick area reaches the bottom.
            lines = play.Lines("press CloseShopButton", "press PlayButton", "wait 1");
            Assert.DoesNotContain(lines, l => l.StartsWith("[ads] show") || l.StartsWith("[ads] load"));
            BoxCollider2D area = Play.Find<BlockPickArea>().GetComponent<BoxCollider2D>();
            // With no banner, the bottom edge of the pick area sits on the camera's bottom, to
            // within 3 decimals.
            Assert.Equal(GameContext.cameraController.bottom, area.transform.position.y - area.size.y / 2, 3);
            ScoreManager scores = Play.Find<ScoreManager>();
            // The boost product sets the multiplier to 7 from the start of the round.
            Assert.Equal(7, scores.multiplier);
            Assert.True(scores.boostedAtStart);

            // A restored session keeps its own multiplier.
            play.Do("drop 2 2", "focus off");
            // The resumed session keeps its multiplier of 7 and its count of one boost, rather
            // than being boosted again.
            play.Start();
            Assert.Equal(7, Play.Find<ScoreManager>().multiplier);
            Assert.Equal(1, Play.Find<ScoreManager>().boosts);

            // The skin becomes Dark before the shop opens, which gives the "_dark" sprite. Turning
            // the boost off means the restarted round begins at multiplier 1.
            play.Do("press OptionsButton", "press SkinButton", "press ShopButton", "press BoostButton");
            Assert.False(play.saved.boostEnabled);
            Assert.Equal("boostOff_dark", Play.Find<UIBoostButton>().image.sprite.name);
            play.Do("press CloseShopButton", "press RestartButton", "wait 1");
            Assert.Equal(1, Play.Find<ScoreManager>().multiplier);
        }
    }

    [Fact]
    public void RestoreRereadsTheStoreAndDropsProductsItNoLongerLists()
    {
        using (Play play = new Play())
        {
            // AdsFree is owned locally, but the store stub lists nothing, so restoring removes it.
            Play.settings.products.Add(ProductType.AdsFree);
            var lines = play.Lines("press ShopButton", "press RestorePurchasesButton", "wait 0.2");
            Assert.Contains("[billing] query inventory ads_free, multiplier_boost", lines);
            Assert.Empty(play.saved.products);
        }
    }

    [Fact]
    public void TheShopScreenShowsPricesAndClosesByButtonOrEscape()
    {
        using (Play play = new Play())
        {
            play.Do("press ShopButton");
            Assert.True(shop.isActive && shop.root.activeSelf);
            // While the shop is open, its buttons are the only active ones, so pressing PlayButton
            // prints a single line.
            Assert.StartsWith("press: no active button", Assert.Single(play.Lines("press PlayButton")));
            Assert.Equal(new[] { "$1.99", "$0.99" }, new[] { shop.adsFreePriceLabel.text, shop.multiplierBoostPriceLabel.text });
            Assert.Contains("[analytics] screen Shop", play.Lines("focus off"));

            // The catalogue now lists only ads_free, at a new price. After the restore the other
            // product's price shows the not-available text.
            GoogleIAB.SetCatalogue(new GoogleSkuInfo(ProductManager.AdsFreeProductId, "Ads Free (Blocks)", "$2.49", "No more ads."));
            play.Do("press RestorePurchasesButton", "wait 0.2");
            Assert.Equal(new[] { "$2.49", Constants.notAvailable }, new[] { shop.adsFreePriceLabel.text, shop.multiplierBoostPriceLabel.text });

            play.Do("press CloseShopButton");
            Assert.False(shop.isActive || shop.root.activeSelf);

            // In the game the pick area stays above the banner (100 of 1280 pixels).
            play.Do("press PlayButton", "wait 1");
            BoxCollider2D area = Play.Find<BlockPickArea>().GetComponent<BoxCollider2D>();
            // Worked: the banner takes 100 of 1280 pixels, so the pick area's bottom sits 100 /
            // 1280 × 10 = 0.78125 world units above the camera's bottom.
            Assert.Equal(GameContext.cameraController.bottom + 100f / 1280f * 10f, area.transform.position.y - area.size.y / 2, 3);

            // When the shop is opened from options in the game, "back" closes it and the game
            // stays in the Game scene.
            play.Do("press OptionsButton", "press ShopButton", "back");
            Assert.False(shop.isActive);
            Assert.Equal("Game", Engine.loadedSceneName);
        }
    }
}
