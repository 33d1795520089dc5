/*
 * Tests of the skin shop, the coin packs and the ads (Shop, PurchaseManager, AppodealScript).
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks skin buying and equipping, coin packs and ads. Coins are seeded through PlayerPrefs,
/// actions run as host clicks, and the results are read from PlayerPrefs, the player's sprite, the
/// shop grid and the coin texts. Play.Open leaves the store unpaid, and only the tests that set
/// PaidForTests get paid packs.
/// </summary>
public class ShopTests
{
    static Shop Shop => Object.FindObjectOfType<Shop>();
    static Sprite PlayerSkin => Play.Player.GetComponent<SpriteRenderer>().sprite;
    /// <summary>
    /// Sprite name of the shop grid's child at index i.
    /// </summary>
    static string Cell(int i) => Shop.grid.GetChild(i).GetComponent<Image>().sprite.name;

    [Fact]
    public void TheShopGivesSellsAndEquipsSkins()
    {
        Play.Open();
        Assert.Equal("1default", PlayerSkin.name);
        PlayerPrefs.SetInt("Coins", 150);

        // Opening the shop swaps the canvases, hides the mini game and records 1default as owned
        // and current.
        Play.Click("Shop OpenShop");
        Assert.True(Shop.shopCanvas.activeSelf);
        Assert.False(Shop.inGameCanvas.activeSelf);
        Assert.False(Shop.miniGame.activeSelf);
        Assert.Equal("1default", PlayerPrefs.GetString("CurrentSkin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sprite1default"));
        Assert.Equal("background6", Cell(0));
        Assert.Equal("background2", Cell(1));

        // With 150 coins, BuyRandom spends 100, unlocks and equips a locked skin, raises
        // PurchasedItems from 1 to 2 and changes the first grid cell.
        Play.Click("Shop BuyRandom");
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("50", Play.Text("ShopCoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("PurchasedItems"));
        string bought = PlayerSkin.name;
        Assert.NotEqual("1default", bought);
        Assert.Equal(1, PlayerPrefs.GetInt("Sprite" + bought));
        Assert.Equal("background4", Cell(0));

        Play.Click("Shop SetPlayerSkin 0");
        Assert.Equal("1default", PlayerSkin.name);
        Play.Click("Shop CloseShop");
        Assert.False(Shop.shopCanvas.activeSelf);
        Assert.True(Shop.inGameCanvas.activeSelf);
        Assert.True(Shop.miniGame.activeSelf);

        Play.Click("Shop OpenShop");
        // Skin names begin with a digit one above their SetPlayerSkin index, as 1default is index
        // 0; the choice survives a restart.
        Play.Click("Shop SetPlayerSkin " + (int.Parse(bought.Substring(0, 1)) - 1));
        Play.Click("GameController restart");
        Play.Frame();
        Assert.Equal(bought, PlayerSkin.name);
    }

    [Fact]
    public void BuyRandomNeedsCoinsAndALockedSkin()
    {
        Play.Open();
        Play.Click("Shop OpenShop");
        // 99 coins are too few, and with PurchasedItems equal to skinsNum no locked skin is left,
        // so no coins are spent in either case.
        PlayerPrefs.SetInt("Coins", 99);
        Play.Click("Shop BuyRandom");
        Assert.Equal(99, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("PurchasedItems"));

        PlayerPrefs.SetInt("Coins", 1000);
        PlayerPrefs.SetInt("PurchasedItems", Shop.skinsNum);
        Play.Click("Shop BuyRandom");
        Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ALockedSkinIsNotEquipped()
    {
        Play.Open();
        Play.Click("Shop OpenShop");
        Play.Click("Shop SetPlayerSkin 3");

        Assert.Equal("1default", PlayerSkin.name);
        Assert.Equal("1default", PlayerPrefs.GetString("CurrentSkin"));
    }

    [Fact]
    public void APaidCoinPackAddsItsCoins()
    {
        Play.Open();
        // Pack 1 adds 250 coins and updates both coin texts.
        UnityPurchasing.PaidForTests = true;
        Play.Click("PurchaseManager BuyConsumable 1");

        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("250", Play.Text("coinsInMenu"));
        Assert.Equal("250", Shop.coinText.text);
    }

    [Fact]
    public void AnUnpaidCoinPackAddsNothing()
    {
        Play.Open();
        Play.Click("PurchaseManager BuyConsumable 2");

        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ACoinPackBoughtAfterARestartIsCreditedOnce()
    {
        Play.Open();
        UnityPurchasing.PaidForTests = true;
        // Pack 0 bought before and after a restart gives 200, so each purchase is credited once.
        Play.Click("PurchaseManager BuyConsumable 0");
        Play.Click("GameController restart");
        Play.Frame();
        Play.Click("PurchaseManager BuyConsumable 0");

        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void AdsShowABannerPayForVideosAndSpaceInterstitials()
    {
        var output = new StringWriter();
        System.Console.SetOut(output);
        Play.Open();
        Play.Click("AppodealScript showRewardedVideo");
        // The interstitial counter follows call % 4: 1, 2, 3, then 0 on the fourth call.
        for (int call = 1; call <= 4; call++)
        {
            AppodealScript.showInterstitial();
            Assert.Equal(call % 4, PlayerPrefs.GetInt("Interstitial"));
        }
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });

        Assert.Contains("banner shown at the bottom", output.ToString());
        Assert.Contains("interstitial shown", output.ToString());
        Assert.Contains("resumed", output.ToString());
        // The rewarded video pays 20 coins, shown in both coin texts.
        Assert.Equal(20, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("20", Play.Text("coinsInMenu"));
        Assert.Equal("20", Shop.coinText.text);
    }
}
