// Shop and skins (J26-J29): upgrades, items, mystery boxes, free items, in-app purchases, skins,
// the mystery box popup; through the shop and skins panels as the player taps them.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Shop labels are read at paths built from this prefix plus
    /// "&lt;tab&gt;Content/&lt;item&gt;/&lt;label&gt;".
    /// </summary>
    private const string Tabs = "UI/Panels/Shop/Tabs/";
    /// <summary>
    /// Prefix of the skins panel, whose labels show the skin currently browsed.
    /// </summary>
    private const string Skins = "UI/Panels/Zombies/";

    // J26
    [Fact]
    public void UpgradesBuyTheNextLevelUntilTheCoinsRunOut()
    {
        Boot.ToMainMenu();
        OpenShop("items");
        // Before the upgrades subcategory is shown, no upgrade row listens for inventory changes;
        // once it is shown, exactly four rows have subscribed.
        Assert.DoesNotContain(GlobalMessenger.OnPlayerInventoryChanged.GetInvocationList(), d => d.Target is UI_UpgradeItem);
        Boot.Tap("ViewSubCategoryController", "ShowSubcategory", "upgrades");
        Assert.Equal(4, GlobalMessenger.OnPlayerInventoryChanged.GetInvocationList().Count(d => d.Target is UI_UpgradeItem));
        Assert.Equal("500", Boot.Label(Tabs + "upgradesContent/_MAGNET/buyButton/priceLabel"));

        // Prices double per level: 500, then 1000, then 2000 leave 5000 − 3500 = 1500 coins. The
        // fourth tap asks 4000 and gets the "Not enough coins" tooltip instead.
        for (int i = 0; i < 4; i++)
        {
            Boot.Tap("_MAGNET", "OnButtonUpgrade");
            Engine.Run(0.2f);
        }

        // Three levels were bought, so the label now shows the fourth level's price.
        Assert.Equal("4000", Boot.Label(Tabs + "upgradesContent/_MAGNET/buyButton/priceLabel"));
        // Each upgrade has its own level, so the jetpack still costs its first price.
        Assert.Equal("500", Boot.Label(Tabs + "upgradesContent/_JETPACK/buyButton/priceLabel"));
        Assert.Contains("Tooltip(Clone)/label: Not enough coins", Boot.Screen());
        Assert.Equal("1500", Boot.Label("UI/TopBar/coinsLabel"));
        Assert.Equal(1500, GsServer.State.player.coins);
        // Owned levels are stored as goods keyed by the upgrade name plus "_" and the level.
        Assert.Equal(1, GsServer.State.player.goods["_MAGNET_3"]);
        Assert.False(GsServer.State.player.goods.ContainsKey("_MAGNET_4"));
        Boot.NoExceptions();
    }

    [Fact]
    public void TheLastUpgradeShowsFullyUpgradedAndNoPrice()
    {
        // Jetpack levels 1 to 5 are already owned, with 20000 coins to spend.
        ToMenu(p =>
        {
            p.coins = 20000;
            for (int level = 1; level <= 5; level++)
            {
                p.goods["_JETPACK_" + level] = 1;
            }
        });
        OpenShop(null);
        // The sixth level costs 16000, leaving 4000. That level is the last: the second tap finds
        // the upgrade fully upgraded and spends nothing, so coins stay at 4000.
        Assert.Equal("16000", Boot.Label(Tabs + "upgradesContent/_JETPACK/buyButton/priceLabel"));

        Boot.Tap("_JETPACK", "OnButtonUpgrade");
        Engine.Run(0.5f);
        Boot.Tap("_JETPACK", "OnButtonUpgrade");
        Engine.Run(0.5f);

        Assert.Equal("MAX", Boot.Label(Tabs + "upgradesContent/_JETPACK/fullyUpgraded"));
        Assert.Null(Boot.Label(Tabs + "upgradesContent/_JETPACK/buyButton/priceLabel"));
        Assert.Equal(4000, GsServer.State.player.coins);
        Boot.NoExceptions();
    }

    // J26: the buy-N popup counts what the coins allow and buys that many at once.
    [Fact]
    public void TheBuyPopupBuysTheChosenNumberOfItems()
    {
        Boot.ToMainMenu();
        OpenShop("items");
        // The player starts with two start boosts.
        Assert.Equal("You have: 2", Boot.Label(Tabs + "itemsContent/_START_BOOST/currentAmountLabel"));

        Boot.Tap("_START_BOOST", "OnButtonBuy");
        Engine.Run(0.5f);
        const string popup = "Managers/PopupManager/BuySingleItemPopup(Clone)/";
        // Here the popup shows the unit price of 1500 and nothing is selected yet; its buy button
        // has no label.
        Assert.Equal("1500", Boot.Label(popup + "currencyLabel"));
        Assert.Null(Boot.Label(popup + "buyBtn"));
        // Four adds stop at x3, since 3 × 1500 = 4500 fits in 5000 and a fourth would need 6000;
        // 5000 − 4500 = 500 is shown as what would be left.
        for (int i = 0; i < 4; i++)
        {
            Boot.Tap("BuySingleItemPopup", "OnButtonAdd");
        }
        Assert.Equal("x3", Boot.Label(popup + "selectedAmountLabel"));
        Assert.Equal("500", Boot.Label(popup + "cachedCoinsLabel"));
        Boot.Tap("BuySingleItemPopup", "OnButtonRemove");
        Assert.Equal("x2", Boot.Label(popup + "selectedAmountLabel"));

        // Buying x2 spends 3000, so coins go from 5000 to 2000 and the boosts from 2 to 4, and the
        // popup closes.
        Boot.Tap("BuySingleItemPopup", "OnButtonBuy");
        Engine.Run(1f);

        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BuySingleItemPopup>());
        Assert.Equal(4, GsServer.State.player.goods["_START_BOOST"]);
        Assert.Equal(2000, GsServer.State.player.coins);
        Assert.Equal("You have: 4", Boot.Label(Tabs + "itemsContent/_START_BOOST/currentAmountLabel"));
        Boot.NoExceptions();
    }

    // The energy drink costs diamonds: the popup counts and pays in tokens; buying none just closes.
    [Fact]
    public void AnItemPricedInDiamondsIsPaidInDiamonds()
    {
        // With 12 tokens and a price of 5, at most two drinks fit.
        ToMenu(p => p.tokens = 12);
        OpenShop("items");
        Assert.Equal("5", Boot.Label(Tabs + "itemsContent/_ENERGY_DRINK/priceLabel"));

        Boot.Tap("_ENERGY_DRINK", "OnButtonBuy");
        Engine.Run(0.5f);
        // Buying with nothing selected spends no tokens; the drink count reads 2 afterwards.
        Boot.Tap("BuySingleItemPopup", "OnButtonBuy");
        Engine.Run(1f);
        Assert.Equal(2, GsServer.State.player.goods["_ENERGY_DRINK"]);

        Boot.Tap("_ENERGY_DRINK", "OnButtonBuy");
        Engine.Run(0.5f);
        // Three adds stop at two drinks: 12 − 2 × 5 = 2 tokens left, shown before buying.
        for (int i = 0; i < 3; i++)
        {
            Boot.Tap("BuySingleItemPopup", "OnButtonAdd");
        }
        Assert.Equal("2", Boot.Label("Managers/PopupManager/BuySingleItemPopup(Clone)/cachedTokensLabel"));
        Boot.Tap("BuySingleItemPopup", "OnButtonBuy");
        Engine.Run(1f);

        Assert.Equal(4, GsServer.State.player.goods["_ENERGY_DRINK"]);
        Assert.Equal(2, GsServer.State.player.tokens);
        // The diamond purchase leaves the default 5000 coins untouched.
        Assert.Equal(5000, GsServer.State.player.coins);
        Boot.NoExceptions();
    }

    // J26: a mystery box for coins opens the box popup; without the coins, the tooltip.
    [Fact]
    public void AMysteryBoxForCoinsOpensTheBoxUntilTheCoinsRunOut()
    {
        Boot.ToMainMenu();
        OpenShop("items");
        // A box costs 2500, so 5000 coins pay for exactly two.
        Assert.Equal("2500", Boot.Label(Tabs + "itemsContent/_MAGIC_BOX/priceLabel"));

        Boot.Tap("_MAGIC_BOX", "OnButtonBuy");
        Engine.Run(1f);
        // The second line of the screen dump names the open popup.
        Assert.Contains("MysteryBox", Boot.Screen().Split('\n')[1]);
        Assert.Equal(2500, GsServer.State.player.coins);

        // The second box spends the last 2500. The third tap is refused with the tooltip, and the
        // two box popups stay open together.
        Boot.Tap("_MAGIC_BOX", "OnButtonBuy");
        Engine.Run(1f);
        Boot.Tap("_MAGIC_BOX", "OnButtonBuy");
        Engine.Run(1f);

        Assert.Contains("Tooltip(Clone)/label: Not enough coins", Boot.Screen());
        Assert.Equal(0, GsServer.State.player.coins);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MysteryBoxPopup>().Length);
        Boot.NoExceptions();
    }

    // J26: free items pay once (diamonds, then boxes), free coins each time, each with a 30 s cooldown.
    [Fact]
    public void FreeItemsPayAndComeBackAfterTheirCooldown()
    {
        Boot.ToMainMenu();
        OpenShop("free");
        // Rows of the free tab; a row whose label reads null is not offered at the moment.
        string free = Tabs + "freeContent/";
        Assert.Equal("Free diamonds", Boot.Label(free + "free_VdoDiamond"));
        Assert.Null(Boot.Label(free + "free_VdoMysteryBox"));
        // The "!" on the free tab's counter marks that something free can be taken.
        Assert.Equal("!", Boot.Label(Tabs + "free/itemCounter/itemCounterLabel"));

        // The first ad pays diamonds, 50 → 53, and the coins ad pays 300, 5000 → 5300. Both rows
        // are then hidden for their cooldown.
        Boot.Tap("UI_Panel_Shop", "OnButtonWatchAdGetGemsOrBox");
        Engine.Run(3f);
        Boot.Tap("UI_Panel_Shop", "OnButtonWatchAdGetCoins");
        Engine.Run(3f);
        Assert.Equal(53, GsServer.State.player.tokens);
        Assert.Equal(5300, GsServer.State.player.coins);
        Assert.Null(Boot.Label(free + "free_VdoDiamond"));
        Assert.Null(Boot.Label(free + "free_VdoUnityCoins"));

        // The like button opens one URL and pays 5 diamonds, 53 → 58, and its row goes away.
        Boot.Tap("UI_Panel_Shop", "OnButton_LikeUsOnFacebook");
        Engine.Run(1f);
        Assert.Single(Application.OpenedUrls);
        Assert.Equal(58, GsServer.State.player.tokens);
        Assert.Null(Boot.Label(free + "free_FbLikeUs"));

        // The 30 s cooldown runs out before the shop is closed and opened again. Now the
        // gems-or-box row offers a mystery box, because the diamonds were already paid once.
        Engine.Run(30f);
        Boot.Tap("UI_Panel_Shop", "OnButtonBack");
        Engine.Run(1f);
        OpenShop("free");
        Assert.Equal("Free mystery box", Boot.Label(free + "free_VdoMysteryBox"));
        Assert.Equal("Free coins", Boot.Label(free + "free_VdoUnityCoins"));

        // This time the ad opens a box popup and leaves the tokens at 58.
        Boot.Tap("UI_Panel_Shop", "OnButtonWatchAdGetGemsOrBox");
        Engine.Run(3f);
        Assert.Contains("MysteryBox", Boot.Screen().Split('\n')[1]);
        Assert.Equal(58, GsServer.State.player.tokens);
        // Three ads were watched to the end: diamonds, coins and this box. The like button shows
        // no ad.
        Assert.Equal(3, GoogleMobileAds.Api.AdsStandIn.Shown.Count(s => s.Contains("watched to the end")));

        // Logging in from the shop goes through the Facebook connect popup.
        Boot.Tap("UI_Panel_Shop", "OnButton_LoginToFacebook");
        Engine.Run(1f);
        Assert.Contains("FacebookConnect", Boot.Screen().Split('\n')[1]);
        Boot.NoExceptions();
    }

    // J27: billing answers unpaid: the error tooltip, nothing bought.
    [Fact]
    public void AnUnpaidPurchaseGivesTheErrorAndNothing()
    {
        Boot.ToMainMenu();
        OpenShop("offers");
        // The offers show store prices with their currency code.
        Assert.Equal("1.99 USD", Boot.Label(Tabs + "offersContent/item_starter_pack/itemPrice"));
        Assert.Equal("2.99 USD", Boot.Label(Tabs + "offersContent/item_double_coins/itemPrice"));

        Boot.Tap("item_starter_pack", "OnBtnBuy");
        Engine.Run(1f);

        Assert.Equal(new[] { "item_starter_pack: PaymentDeclined" }, StoreStandIn.Purchases);
        Assert.Contains("Tooltip(Clone)/label: Something went wrong. Try again later.", Boot.Screen());
        Assert.False(GsServer.State.player.goods.ContainsKey("item_starter_pack"));
        Assert.Equal("5000", Boot.Label("UI/TopBar/coinsLabel"));
        Boot.NoExceptions();
    }

    // J27: a paid answer is checked by the server, which adds the pack; the offer goes away.
    [Fact]
    public void APaidPurchaseIsCheckedByTheServerAndAddsTheGoods()
    {
        Boot.ToMainMenu();
        OpenShop("offers");
        // AnswerPaid is set before the tap, so the store answers this purchase as paid.
        StoreStandIn.AnswerPaid = true;

        Boot.Tap("item_starter_pack", "OnBtnBuy");
        Engine.Run(1f);

        // The store reports payment and then completion; between them the server checks the
        // purchase and adds the pack.
        Assert.Equal(new[] { "item_starter_pack: paid", "item_starter_pack: completed" }, StoreStandIn.Purchases);
        Assert.Equal(1, GsServer.State.player.goods["item_starter_pack"]);
        Assert.Equal(5, GsServer.State.player.goods["_ENERGY_DRINK"]);
        // The pack brings coins from 5000 to 15000 and tokens from 50 to 100, and its offer row
        // loses its price while the other offer stays.
        Assert.Equal("15000", Boot.Label("UI/TopBar/coinsLabel"));
        Assert.Equal("100", Boot.Label("UI/TopBar/tokensLabel"));
        Assert.Contains("Tooltip(Clone)/label: Item purchased!", Boot.Screen());
        Assert.Null(Boot.Label(Tabs + "offersContent/item_starter_pack/itemPrice"));
        Assert.Equal("2.99 USD", Boot.Label(Tabs + "offersContent/item_double_coins/itemPrice"));
        Boot.NoExceptions();
    }

    // J28: browse, buy with diamonds, select for the other slot; the choice is saved and worn.
    [Fact]
    public void SkinsAreBoughtAndSelectedPerSlotAndSaved()
    {
        Boot.ToMainMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnBtnZombies");
        Engine.Run(1f);
        // The panel opens on the skin worn in the first slot.
        Assert.Equal("Buddy", Boot.Label(Skins + "skinNameLabel"));
        Assert.Equal("Selected", Boot.Label(Skins + "btnSelected"));

        // The second skin is owned and offers Select. The third has the coins ability and costs
        // 8000 coins, more than the 5000 held, so buying it is refused.
        Boot.Tap("UI_Panel_Zombies", "OnButtonNext");
        Assert.Equal("Select", Boot.Label(Skins + "btnSelect"));
        Boot.Tap("UI_Panel_Zombies", "OnButtonNext");
        Assert.Equal("10% more coins", Boot.Label(Skins + "abilityLabel"));
        Assert.Equal("8000", Boot.Label(Skins + "btnBuy/btnBuyPrice"));
        Boot.Tap("UI_Panel_Zombies", "OnButtonBuy");
        Assert.Contains("Tooltip(Clone)/label: Not enough coins", Boot.Screen());

        Boot.Tap("UI_Panel_Zombies", "OnButtonNext");
        Assert.Equal("Buddy Four", Boot.Label(Skins + "skinNameLabel"));
        // The fourth skin is bought with diamonds, 50 → 10, and becomes selected straight away.
        Boot.Tap("UI_Panel_Zombies", "OnButtonBuy");
        Engine.Run(1f);
        Assert.Equal("Selected", Boot.Label(Skins + "btnSelected"));
        Assert.Equal(10, GsServer.State.player.tokens);
        Assert.Equal(1, GsServer.State.player.goods["_BUDDY_04"]);

        // Switching moves to the other slot, which shows its own skin. Previous then goes to
        // _BUDDY_01, and selecting it puts that skin in slot 1.
        Boot.Tap("UI_Panel_Zombies", "OnButtonSwitch");
        Engine.Run(0.5f);
        Assert.Equal("Buddy Two", Boot.Label(Skins + "skinNameLabel"));
        Boot.Tap("UI_Panel_Zombies", "OnButtonPrevious");
        Boot.Tap("UI_Panel_Zombies", "OnButtonSelect");
        Boot.Tap("UI_Panel_Zombies", "OnButtonBack");
        Engine.Run(1f);

        // Each slot's choice is saved under SKIN_SLOT_<index>, and its instance is worn by the
        // matching skin container.
        Assert.Equal("_BUDDY_04", PlayerPrefs.GetString("SKIN_SLOT_0"));
        Assert.Equal("_BUDDY_01", PlayerPrefs.GetString("SKIN_SLOT_1"));
        Assert.Equal("_BUDDY_04(Clone)", SkinManager.Instance.skinContainers[0].skinInstance.name);
        Assert.Equal("_BUDDY_01(Clone)", SkinManager.Instance.skinContainers[1].skinInstance.name);
        Assert.Equal("x3", Boot.Label("UI/TopBar/scoreMultiplierLabel"));
        Boot.NoExceptions();
    }

    [Fact]
    public void SkinsThatCannotBeBoughtOrSelectedSaySo()
    {
        // With 10 tokens, the skins priced in diamonds cannot be paid for.
        ToMenu(p => p.tokens = 10);
        Boot.Tap("UI_Panel_MainMenu", "OnBtnZombies");
        Engine.Run(1f);
        // Previous from the first skin wraps to the last one: a collectable skin with 0 of 10
        // parts, which has no buy price.
        Boot.Tap("UI_Panel_Zombies", "OnButtonPrevious");
        Assert.Equal("Buddy Sixteen", Boot.Label(Skins + "skinNameLabel"));
        Assert.Equal("0/10", Boot.Label(Skins + "collectableStats/collectableStatsPrice"));
        Assert.Null(Boot.Label(Skins + "btnBuy/btnBuyPrice"));

        Boot.Tap("UI_Panel_Zombies", "OnButtonPrevious");
        Boot.Tap("UI_Panel_Zombies", "OnButtonBuy");
        Assert.Contains("Tooltip(Clone)/label: Not enough diamonds", Boot.Screen());
        // Selecting an unowned skin gives the Error tooltip; the screen ends on the main menu with
        // slot 0 unchanged.
        Boot.Tap("UI_Panel_Zombies", "OnButtonSelect");
        Engine.Run(1f);

        Assert.Contains("Tooltip(Clone)/label: Error", Boot.Screen());
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Equal("_BUDDY_01", PlayerPrefs.GetString("SKIN_SLOT_0"));
        Assert.False(GsServer.State.player.goods.ContainsKey("_BUDDY_04"));
        Boot.NoExceptions();
    }

    // J28: a worn skin's +10% coins ability adds the bonus to the run's coins at the result.
    [Fact]
    public void TheCoinsAbilityAddsTenPercentToTheRunsCoins()
    {
        // The third skin is owned and worn in slot 0, and the IS_IN_TUTORIAL_2 pref is set to 0.
        ToMenu(p =>
        {
            p.goods["_BUDDY_03"] = 1;
            PlayerPrefs.SetString("SKIN_SLOT_0", "_BUDDY_03");
            PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 0);
        });
        Boot.Balance(100, 0);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        // Waits up to 400 × 0.1 s for at least 20 run coins. Until the in-game label exists, it
        // counts as "0".
        for (int i = 0; i < 400 && int.Parse(Boot.Label("UI/Panels/InGame/coinsLabel") ?? "0") < 20; i++)
        {
            Engine.Run(0.1f);
        }
        Boot.Balance(0, 100);
        // Waits until the revive popup shows up, up to 40 s; cancelling it ends the run.
        for (int i = 0; i < 400 && UnityEngine.Object.FindObjectOfType<RevivePopup>() == null; i++)
        {
            Engine.Run(0.1f);
        }
        Boot.Tap("RevivePopup", "OnBtnCancelRevive");
        Engine.Run(10f);
        int coins = int.Parse(Boot.Label("UI/Panels/Result/sessionCoins"));
        Assert.True(coins >= 20);

        // The bonus is a tenth with integer division: 27 run coins give "Bonus +2", and 5000 + 27
        // + 2 = 5029 coins on the server.
        Assert.Equal("Bonus +" + coins / 10, Boot.Label("UI/Panels/Result/bonusCoins"));
        Assert.Equal(5000 + coins + coins / 10, GsServer.State.player.coins);
        Assert.NotNull(AvatarPreviewController.Instance.transform.Find("_BUDDY_03(Clone)"));
        Boot.NoExceptions();
    }

    // J28: the last part of a unique skin collected in a run unlocks it after the run.
    [Fact]
    public void AUniqueSkinCompletedInARunIsUnlockedWithTheNewSkinPopup()
    {
        // Nine of the ten parts of the unique skin are already held before the run.
        ToMenu(p => p.currencies["_CUR_SKIN_16"] = 9);
        Assert.DoesNotContain("NewSkin", Boot.Screen().Split('\n')[1]);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(1f);

        // One more part is handed to the run's stats directly, which completes the skin.
        UnityEngine.Object.FindObjectOfType<SesionStats>().OnUniqueSkinPartCollected("_CUR_SKIN_16", 1);
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: You unlocked a new skin!", Boot.Screen());
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);

        // The new-skin popup comes up at the menu with the skin on the preview. The skin is owned
        // and its part currency is back at 0.
        Assert.Equal("Buddy Sixteen", Boot.Label("Managers/PopupManager/NewSkinPopup(Clone)/skinName"));
        Assert.NotNull(AvatarPreviewController.Instance.transform.Find("_BUDDY_16(Clone)"));
        Assert.Equal(1, GsServer.State.player.goods["_BUDDY_16"]);
        Assert.Equal(0, GsServer.State.player.currencies["_CUR_SKIN_16"]);

        Boot.Tap("NewSkinPopup", "OnButtonClose");
        Engine.Run(1f);
        // Closing the popup takes the skin off the preview, and the panel now offers it for
        // selection.
        Assert.Null(AvatarPreviewController.Instance.transform.Find("_BUDDY_16(Clone)"));
        Boot.Tap("UI_Panel_MainMenu", "OnBtnZombies");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Zombies", "OnButtonPrevious");
        Assert.Equal("Select", Boot.Label(Skins + "btnSelect"));
        Boot.NoExceptions();
    }

    // J29: the box opens, a claim pays the reward; a second box is doubled by a rewarded video.
    [Fact]
    public void TheMysteryBoxPopupOpensClaimsAndDoublesByVideo()
    {
        // Only token rewards are kept, so each box draws diamonds.
        Boot.ToMainMenu(s => s.mysteryBoxRewards.RemoveAll(b => b.price_code != "_TOKEN"));
        OpenShop("items");
        const string popup = "Managers/PopupManager/MysteryBoxPopup(Clone)/";

        Boot.Tap("_MAGIC_BOX", "OnButtonBuy");
        Engine.Run(1f);
        Assert.Equal("Tap to open", Boot.Label(popup + "giftObject/tapToOpenText"));
        // Close is tapped just after opening, while the close button is not there yet, so the
        // popup stays and shows its reward.
        Boot.Tap("MysteryBoxPopup", "OnButtonOpenReward");
        Boot.Tap("MysteryBoxPopup", "OnButtonClose");
        Engine.Run(0.5f);
        Assert.Equal("Diamonds x5", Boot.Label(popup + "rewardObject/itemName"));
        Assert.Null(Boot.Label(popup + "closeBtn"));
        Engine.Run(0.7f);
        // After the delay the close works, and the claim pays 5 diamonds, 50 → 55.
        Boot.Tap("MysteryBoxPopup", "OnButtonClose");
        Engine.Run(1f);
        Assert.Equal(55, GsServer.State.player.tokens);
        Assert.Null(Boot.Label(popup + "rewardObject/itemName"));

        Boot.Tap("_MAGIC_BOX", "OnButtonBuy");
        Engine.Run(1f);
        Boot.Tap("MysteryBoxPopup", "OnButtonOpenReward");
        Engine.Run(1.2f);
        Assert.Equal("Double it", Boot.Label(popup + "doubleRewardBtn"));
        // Doubling after the video pays 2 × 5, 55 → 65, and the popup closes on its own.
        Boot.Tap("MysteryBoxPopup", "OnButtonDoubleReward");
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: Reward doubled!", Boot.Screen());
        Engine.Run(1f);

        Assert.Equal(65, GsServer.State.player.tokens);
        Assert.Equal("65", Boot.Label("UI/TopBar/tokensLabel"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MysteryBoxPopup>());

        // A video closed before its end: the ad sends the close without the reward.
        PopupManager.Instance.CreatePopup(PribeNex.PopupType.MysteryBox, new MysteryBoxPopupPopupData(null));
        Engine.Run(1f);
        Boot.Tap("MysteryBoxPopup", "OnButtonOpenReward");
        Engine.Run(1.2f);
        Assert.Equal("Double it", Boot.Label(popup + "doubleRewardBtn"));
        Boot.Tap("MysteryBoxPopup", "OnButtonDoubleReward");
        // Clearing the ad's completion callback by reflection makes the video close without its
        // reward.
        typeof(PribeNex.AdMediation).GetField("_onRewardedVideoCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(PribeNex.AdMediation.Instance, null);
        Engine.Run(1.5f);
        // Only the plain reward is paid, 65 → 70, and the popup still closes.
        Assert.Equal(70, GsServer.State.player.tokens);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MysteryBoxPopup>());
        Boot.NoExceptions();
    }

    // J29: the reward's group is drawn by the remote odds (85/10/5 by default).
    [Fact]
    public void RewardsAreDrawnByGroupOdds()
    {
        Boot.ToMainMenu();
        GameData data = GameData.Instance;
        // A fixed seed makes the 2000 draws repeat. Odds of 85/10/5 expect 1700, 200 and 100
        // draws, checked to within ±100, ±60 and ±60.
        UnityEngine.Random.InitState(7);
        int[] groups = new int[3];
        for (int i = 0; i < 2000; i++)
        {
            groups[data.GetRandomReward().groupTag]++;
        }
        Assert.InRange(groups[0], 1600, 1800);
        Assert.InRange(groups[1], 140, 260);
        Assert.InRange(groups[2], 40, 160);

        // Remote values of −1 and 0 for the first two groups leave only group 2 to be drawn;
        // Engine.Step lets the fetch apply before drawing.
        RemoteSettings.StandInFetch(new Dictionary<string, string> { { "MB_REWARD_S", "-1" }, { "MB_REWARD_M", "0" } });
        Engine.Step();
        Assert.All(Enumerable.Range(0, 50).Select(i => data.GetRandomReward()), r => Assert.Equal(2, r.groupTag));
    }

    // The boot as Boot.ToMainMenu, with the server's player arranged before the login.
    private static void ToMenu(Action<PlayerState> arrange) => Boot.ToMainMenu(s => arrange(s.player));

    /// <summary>
    /// Opens the shop from the main menu. A null tab leaves whichever tab the shop opens on;
    /// otherwise the subcategory is shown, with half a second for it to appear.
    /// </summary>
    private static void OpenShop(string tab)
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonShop");
        Engine.Run(1f);
        if (tab != null)
        {
            Boot.Tap("ViewSubCategoryController", "ShowSubcategory", tab);
            Engine.Run(0.5f);
        }
    }
}
