// The game scene's wiring for shop and skins (J26-J29): its panels and popups, in their plainest working form.
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class ShopUi
    {
        public static void Wire(UI_Panel_Shop shop, UI_Panel_Zombies zombies)
        {
        }

        public static void WireSkins(SkinManager skins, Transform player)
        {
            skins.skinRawData = ScriptableObject.CreateInstance<SkinDataScriptable>();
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
            list.Add(Popups.Popup<BuySingleItemPopup>(PopupType.BuySingleItem));
            list.Add(Popups.Popup<NewSkinPopup>(PopupType.NewSkin));
            list.Add(Popups.Popup<MysteryBoxPopup>(PopupType.MysteryBox));
        }
    }
}
