/*
 * Exercises the level shop and the home shop through scripted steps passed to Run, reading results
 * back from the shop's texts, the player's bullets and health, the saved coins and counted log
 * lines. The constructor caches the level's ShopManager. OpenShop seeds the coin balance, places
 * the player at x 34 and taps there, so each shop test opens the shop with a known balance before
 * pressing item or tab buttons. Tip reads the first child Text of the tip panel, where purchase
 * results appear.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : LevelTest
{
    readonly ShopManager shop;

    public ShopTests()
    {
        shop = GamePlayManager.instance.ShopInMap.GetComponent<ShopManager>();
    }

    string Tip => shop.PanelTip.transform.GetChild(0).GetComponent<Text>().text;
    PlayerAttackController Attack => player.GetComponent<PlayerAttackController>();

    void OpenShop(int coins)
    {
        // The seeded balance is what TxtTotalCoin is expected to show once the shop opens.
        GameData.SaveCoin(coins);
        Place(34);
        // The short wait lets the tap take effect before the caller checks the shop.
        Run("tap 34 1", "wait 0.04");
    }

    [Fact]
    public void Clicking_the_icon_while_standing_on_it_opens_the_shop_pauses_play_and_hides_the_tip_for_good()
    {
        // Tapping the icon before the player stands on it must leave the shop closed.
        Run("tap 34 1");
        Assert.False(shop.gameObject.activeSelf);
        // God mode is turned on before opening, so the test can check that the paused shop leaves
        // it in place.
        Attack.ActiveGodMode(1);
        OpenShop(0);
        Assert.True(shop.gameObject.activeSelf);
        Assert.Equal(GamePlayManager.GameState.Pause, GamePlayManager.instance.state);
        Assert.False(Find<ShopIconInMap>().Tip.activeSelf);
        // While paused, holding D and pressing F must neither move the player from 34 nor spend
        // any of the 10 bullets.
        Run("hold D 0.5", "press F", "wait 1.5");
        Assert.Equal(34, player.transform.position.x, 0.01);
        Assert.Equal(10, Attack.BulletNumber);
        Assert.True(player.IsGodMode);

        // After the level is rebuilt, the tip must stay hidden.
        Level.Build(false);
        Run("wait 0.1");
        Assert.False(Find<ShopIconInMap>().Tip.activeSelf);
    }

    [Fact]
    public void Items_spend_coins_and_give_bullets_health_and_items_3_and_4()
    {
        // Taking 60 damage leaves 40 of 100 health, so the 50 health item has room (40 + 50 = 90).
        Attack.TakeDamage(60, Vector2.zero);
        OpenShop(500);
        Assert.Equal("500", shop.TxtTotalCoin.text);
        Run("button Item1");
        Assert.Equal(20, Attack.BulletNumber);
        Assert.Equal("20/30", shop.TxtBulletNumber.text);
        Assert.Equal("You Received 15 Bullet", Tip);
        Assert.Equal(1, Count("[analytics] BuyBullet"));
        Run("wait 0.5");
        // The tip panel is at y 35 after 0.5 seconds and back at -70 by 2 seconds.
        Assert.Equal(35, shop.PanelTip.GetComponent<RectTransform>().anchoredPosition.y, 0.01);
        Run("wait 1.5");
        Assert.Equal(-70, shop.PanelTip.GetComponent<RectTransform>().anchoredPosition.y, 0.01);
        Run("button Item2");
        Assert.Equal(90, player.Health);
        Assert.Equal("90/100", shop.TxtHp.text);
        Assert.Equal("You Received 50 Health", Tip);
        Assert.Equal(1, Count("[analytics] BuyHealth"));
        Run("button Item3", "button Item4");
        Assert.Equal(1, Count("[event] OnPlayerBuyItem3"));
        Assert.Equal(1, Count("[event] OnPlayerBuyItem4"));
        // Items 1 to 4 cost 50, 80, 100 and 120, so 500 - 350 = 150.
        Assert.Equal((500 - 50 - 80 - 100 - 120).ToString(), shop.TxtTotalCoin.text);
        Run("button BtCloseShop");
        // The remaining 150 coins are saved by the time the shop closes.
        Assert.Equal(150, GameData.GetCoin());
    }

    [Fact]
    public void Too_few_coins_buys_nothing()
    {
        Attack.TakeDamage(60, Vector2.zero);
        OpenShop(40);
        // With 40 coins even the cheapest item (50) is refused, and nothing is charged.
        foreach (var item in new[] { "Item1", "Item2", "Item3", "Item4" })
        {
            Run("button " + item);
            Assert.Equal("You Dont Have Enough Coin", Tip);
        }
        Assert.Equal(10, Attack.BulletNumber);
        Assert.Equal(40, player.Health);
        Assert.Equal(0, Count("[event] OnPlayerBuyItem3") + Count("[event] OnPlayerBuyItem4"));
        Assert.Equal("40", shop.TxtTotalCoin.text);
    }

    [Fact]
    public void Full_bullets_or_health_buys_nothing()
    {
        OpenShop(500);
        // Two 50-coin buys bring bullets to the cap of 30. The third buy, and the health buy at
        // full health, are refused without charge, which leaves 400.
        Run("button Item1", "button Item1", "button Item1");
        Assert.Equal("You Have Max Bullet", Tip);
        Assert.Equal(30, Attack.BulletNumber);
        Run("button Item2");
        Assert.Equal("You Have Max Health", Tip);
        Assert.Equal("400", shop.TxtTotalCoin.text);
    }

    [Fact]
    public void Unpaid_in_app_pack_says_Buy_Failed()
    {
        OpenShop(0);
        // The payment flag is false by default, so pack 1 is logged as unpaid.
        Run("button BtGuiInapp", "button Inapp1");
        Assert.Equal(1, Count("[billing] m_inapp_199 unpaid"));
        Assert.Equal("Buy Failed", Tip);
        Assert.Equal(1, Count("[analytics] InAppFail"));
        Assert.Equal("0", shop.TxtTotalCoin.text);
    }

    [Theory]
    [InlineData(1, "m_inapp_199", 200)]
    [InlineData(2, "m_inapp_4_99", 600)]
    [InlineData(3, "m_inapp_9_99", 1400)]
    [InlineData(4, "iapp_49_99", 8000)]
    public void Paid_in_app_pack_adds_its_coins(int pack, string product, int coins)
    {
        OpenShop(10);
        // The finally block resets the flag, so later tests see the unpaid default.
        InAppManager.Instance.paid = true;
        try
        {
            Run("button BtGuiInapp", "button Inapp" + pack);
        }
        finally
        {
            InAppManager.Instance.paid = false;
        }
        Assert.Equal(1, Count("[billing] " + product + " paid"));
        Assert.Equal("You Received " + coins + " Coin", Tip);
        Assert.Equal(1, Count("[analytics] InAppSuccess"));
        // The pack's coins are added to the seeded 10, for example 200 + 10 = 210.
        Assert.Equal((coins + 10).ToString(), shop.TxtTotalCoin.text);
    }

    [Fact]
    public void Tabs_swap_their_panels_and_sprites_and_close_resumes_the_level()
    {
        OpenShop(0);
        Run("button BtGuiInapp");
        Assert.True(shop.GuiInapp.activeSelf);
        Assert.False(shop.GuiItem.activeSelf);
        Assert.Equal("item_off", shop.BtGuiItem.GetComponent<Image>().sprite.name);
        Assert.Equal("inapp_on", shop.BtGuiInapp.GetComponent<Image>().sprite.name);
        Run("button BtGuiItem");
        Assert.True(shop.GuiItem.activeSelf);
        Assert.Equal("item_on", shop.BtGuiItem.GetComponent<Image>().sprite.name);
        Run("button BtCloseShop");
        Assert.False(shop.gameObject.activeSelf);
        // Closing sets the state back to Playing. Holding D then moves the player from 34 to about
        // 37.
        Assert.Equal(GamePlayManager.GameState.Playing, GamePlayManager.instance.state);
        Run("hold D 0.5");
        Assert.Equal(37, player.transform.position.x, 0.2);
    }
}

public class HomeShopTests : LevelTest
{
    public HomeShopTests() : base(home: true) { }

    [Theory]
    [InlineData("button BtCloseShop")]
    [InlineData("press Escape")]
    public void Home_shop_close_button_and_Escape_go_back_Home_and_save_the_coins(string close)
    {
        // Item 3 costs 100, taking 300 to 200. Either way of closing loads Home, removes the shop
        // and keeps the saved balance.
        Host.NewScene();
        GameData.SaveCoin(300);
        Level.Build(true);
        Run("wait 0.02", "button Item3", close);
        Assert.Equal(1, Count("[scene] Home"));
        Assert.Null(Find<ShopManager>());
        Assert.Equal(200, GameData.GetCoin());
    }
}
