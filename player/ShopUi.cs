// The game scene's wiring for shop and skins (J26-J29): its panels and popups, in their plainest working form.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class ShopUi
    {
        // The shop's tabs (ViewSubCategory: a button and its content), upgrades first.
        public static void Wire(UI_Panel_Shop shop, UI_Panel_Zombies zombies)
        {
            // The default id "upgrades" matches the first Tab call below.
            ViewSubCategoryController tabs = Build.Add<ViewSubCategoryController>("Tabs", shop.transform);
            shop.subController = tabs;
            tabs.defaultSubcategory = "upgrades";

            Transform upgrades = Tab(tabs, "upgrades");
            // The powerup codes and display names are index-aligned, four of each.
            string[] powerups = { "_MAGNET", "_JETPACK", "_2XSCORE", "_SPEED_BOOST" };
            string[] names = { "Magnet", "Jetpack", "Double score", "Speed boost" };
            for (int p = 0; p < powerups.Length; p++)
            {
                // A local variable per iteration, so each lambda below captures this iteration's
                // code rather than the shared loop variable p.
                string powerup = powerups[p];
                UI_UpgradeItem item = Build.Add<UI_UpgradeItem>(powerup, upgrades);
                // Six codes per powerup, made from powerup + "_" + (i + 1); for example,
                // "_MAGNET_1" when i is 0. They pair by index with the six level images below.
                item.upgradeShortCodes = new List<string>(Build.Many(6, i => powerup + "_" + (i + 1)));
                item.upgradeLevelsImages = new List<Image>(Build.Many(6, i => Build.Add<Image>("level" + (i + 1), item.transform)));
                item.upgradedColor = Color.green;
                item.nameLabel = Build.Label("nameLabel", item.transform, names[p]);
                item.buyEnablGameObject = Build.Node("buyButton", item.transform);
                item.priceLabel = Build.Label("priceLabel", item.buyEnablGameObject.transform);
                // The "MAX" marker starts hidden.
                item.fulluUpgradedObj = Build.Label("fullyUpgraded", item.transform, "MAX").gameObject;
                item.fulluUpgradedObj.SetActive(false);
            }

            Transform items = Tab(tabs, "items");
            foreach (string code in new[] { "_ENERGY_DRINK", "_START_BOOST", "_SCORE_BOOST" })
            {
                // The object name and shortCode are the same code string.
                UI_ShopSingleUseItem item = Build.Add<UI_ShopSingleUseItem>(code, items);
                item.shortCode = code;
                item.currentAmountLabel = Build.Label("currentAmountLabel", item.transform);
                item.priceLabel = Build.Label("priceLabel", item.transform);
            }
            UI_ShopMysteryBoxItem box = Build.Add<UI_ShopMysteryBoxItem>("_MAGIC_BOX", items);
            box.priceLabel = Build.Label("priceLabel", box.transform);

            Transform free = Tab(tabs, "free");
            // Tab puts both the button (named "free") and its content ("freeContent") under
            // tabs.transform, which is free.parent. Find("free") therefore returns the tab button,
            // so the item counter is attached to the button and not the content.
            shop.itemCounterObject = Build.Node("itemCounter", free.parent.Find("free"));
            shop.itemCounterLabel = Build.Label("itemCounterLabel", shop.itemCounterObject.transform);
            // The first two entries use localized keys; the next three use fixed English text.
            shop.free_VdoDiamond = Localized("free_VdoDiamond", free, "__FREE_DIAMONDS");
            shop.free_VdoMysteryBox = Localized("free_VdoMysteryBox", free, "__FREE_MYSTERY_BOX");
            shop.free_VdoUnityCoins = Build.Label("free_VdoUnityCoins", free, "Free coins").gameObject;
            shop.free_FbLikeUs = Build.Label("free_FbLikeUs", free, "Like us").gameObject;
            shop.free_FacebookLogin = Build.Label("free_FacebookLogin", free, "Log in with Facebook").gameObject;

            Transform missions = Tab(tabs, "missions");
            for (int i = 0; i < 3; i++)
            {
                UI_ShoopSkipMissionItem item = Build.Add<UI_ShoopSkipMissionItem>("skipMission" + (i + 1), missions);
                item.desctiptionLabel = Build.Label("desctiptionLabel", item.transform);
                item.priceLabel = Build.Label("priceLabel", item.transform);
                // The three items are added to skipMissionItems in order, skipMission1 first.
                shop.skipMissionItems.Add(item);
            }

            Transform offers = Tab(tabs, "offers");
            // The IAP id is both the object's name and itemID. The name label is not stored on the
            // item.
            shop.starterPackItem = IapItem(offers, ConstData.IAP_BOOST_STARTER_PACK, "Starter pack");
            shop.doubelCoinsItem = IapItem(offers, ConstData.IAP_BOOST_DOUBLE_COINS, "Double coins");

            WireZombies(zombies);
        }

        // A tab button (its Animator has the Disabled state that ViewSubCategory plays) and its
        // content, hidden until the tab is shown.
        private static Transform Tab(ViewSubCategoryController tabs, string id)
        {
            // The button is named id and its content id + "Content", both under tabs.transform;
            // ProgressUi.AddTab instead puts the content under the panel.
            GameObject button = Build.Node(id, tabs.transform, typeof(Button));
            Build.Animator(button, "Normal", "Disabled");
            ViewSubCategory tab = button.AddComponent<ViewSubCategory>();
            tab.id = id;
            tab.content = Build.Node(id + "Content", tabs.transform);
            tab.content.SetActive(false);
            tabs.subcategories.Add(tab);
            return tab.content.transform;
        }

        private static GameObject Localized(string name, Transform parent, string id)
        {
            // Returns the label's GameObject, so callers can toggle it or store it as a button.
            GameObject go = Build.Label(name, parent).gameObject;
            go.AddComponent<PribeNex.LocalizedLabel>().id = id;
            return go;
        }

        private static GameObject IapItem(Transform parent, string id, string name)
        {
            UI_IapItem item = Build.Add<UI_IapItem>(id, parent);
            item.itemID = id;
            Build.Label("nameLabel", item.transform, name);
            item.itemPrice = Build.Label("itemPrice", item.transform);
            return item.gameObject;
        }

        // The skins panel: a preview stage (camera looking at one of two slots) and its buttons.
        private static void WireZombies(UI_Panel_Zombies zombies)
        {
            // The stage has no parent, so it lives outside the panel; it is hidden once built.
            GameObject stage = Build.Node("SkinSelection", null);
            zombies.skinSelectionObject = stage;
            zombies.previewCamera = Build.Node("PreviewCamera", stage.transform, typeof(Camera)).transform;
            // The two yaw angles, -20 and +20 degrees, are index-aligned with the two containers
            // below.
            zombies.slotLookEulers = new[] { new Vector3(0f, -20f, 0f), new Vector3(0f, 20f, 0f) };
            // Containers PREVIEW_SLOT_0 and PREVIEW_SLOT_1, each with a slot object under the
            // stage.
            zombies.containers = Build.Many(2, i => new SkinContainer
            {
                containerID = "PREVIEW_SLOT_" + i,
                skinStot = Build.Node("PreviewSlot" + i, stage.transform).transform
            });
            stage.SetActive(false);

            Transform panel = zombies.transform;
            zombies.skinNameLabel = Build.Label("skinNameLabel", panel);
            zombies.abilityLabel = Build.Label("abilityLabel", panel);
            zombies.collectableStats = Build.Node("collectableStats", panel);
            zombies.collectableStatsPrice = Build.Label("collectableStatsPrice", zombies.collectableStats.transform);
            zombies.btnBuy = Build.Node("btnBuy", panel);
            zombies.btnBuyPrice = Build.Label("btnBuyPrice", zombies.btnBuy.transform);
            zombies.btnSelect = Build.Label("btnSelect", panel, "Select").gameObject;
            zombies.btnSelected = Build.Label("btnSelected", panel, "Selected").gameObject;
        }

        public static void WireSkins(SkinManager skins, Transform player)
        {
            skins.skinRawData = ScriptableObject.CreateInstance<SkinDataScriptable>();
            // Five skins, index-aligned with abilities. availableDefault is i < 2, so _BUDDY_01
            // and _BUDDY_02 are owned from the start.
            string[] ids = { "_BUDDY_01", "_BUDDY_02", "_BUDDY_03", "_BUDDY_04", "_BUDDY_16" };
            SkinAbility[] abilities = { SkinAbility.noAbility, SkinAbility.noAbility, SkinAbility.coins10PercentMore, SkinAbility.scoreX2Miltipler, SkinAbility.scoreX2Miltipler };
            for (int i = 0; i < ids.Length; i++)
            {
                string id = ids[i];
                skins.skinRawData.implementedSkins.Add(new SkinData
                {
                    skinID = id,
                    nameID = "__NAME" + id,
                    availableDefault = i < 2,
                    ability = abilities[i],
                    prefab = Engine.Prefab(() => Build.Node(id, null, typeof(SkinReferenceHolder)))
                });
            }
            // Two containers, SKIN_SLOT_0 and SKIN_SLOT_1, with slot objects under the player
            // transform.
            for (int slot = 0; slot < 2; slot++)
            {
                skins.skinContainers.Add(new SkinContainer
                {
                    containerID = "SKIN_SLOT_" + slot,
                    skinStot = Build.Node("SkinSlot" + slot, player).transform
                });
            }
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<BuySingleItemPopup>(PopupType.BuySingleItem, p => p.buyBtn = Build.Label("buyBtn", p.transform, "Buy").gameObject));
            list.Add(Popups.Popup<NewSkinPopup>(PopupType.NewSkin));
            list.Add(Popups.Popup<MysteryBoxPopup>(PopupType.MysteryBox, p =>
            {
                p.giftObject = Build.Node("giftObject", p.transform);
                // The tap prompt is a child of giftObject, so it shows and hides with it.
                p.tapToOpenText = Localized("tapToOpenText", p.giftObject.transform, "__TAP_TO_OPEN");
                p.rewardObject = Build.Node("rewardObject", p.transform);
                p.itemName = Build.Label("itemName", p.rewardObject.transform);
                p.doubleRewardBtn = Build.Label("doubleRewardBtn", p.transform, "Double it").gameObject;
                p.closeBtn = Localized("closeBtn", p.transform, "__CLAIM");
                // All four parts start inactive, whatever their nesting.
                foreach (GameObject go in new[] { p.giftObject, p.rewardObject, p.doubleRewardBtn, p.closeBtn })
                {
                    go.SetActive(false);
                }
            }));
        }
    }
}
