// The popup prefabs that PopupManager finds by PopupType, each with Show and Hide clips whose
// events call OnShowed and OnHided, plus the waiting screen and the tooltip.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Popups
    {
        public static void Wire(PopupManager manager)
        {
            manager.waitingPopupPrefab = Engine.Prefab(() => Labelled("WaitingPopup"));
            manager.tooltipPrefab = Engine.Prefab(() => Labelled("Tooltip"));
            List<BasePopup> list = manager.popupPrefabs;
            list.Add(Popup<ErrorPopup>(PopupType.Error));
            list.Add(Popup<SetNamePopup>(PopupType.SetName, p => p.inputField = Build.Add<InputField>("inputField", p.transform)));
            list.Add(Popup<UpdatePopup>(PopupType.Update));
            list.Add(Popup<MessagePopup_NewHighscore>(PopupType.Msg_NewHighscore));
            list.Add(Popup<RevivePopup>(PopupType.Revive));
            list.Add(Popup<MysteryBoxPopup>(PopupType.MysteryBox));
            list.Add(Popup<DailyBonusPopup>(PopupType.DailyBonus, p =>
            {
                p.dayImages = Build.Many(6, i => Build.Add<Image>("day" + (i + 1), p.transform));
                p.tickImages = Build.Many(6, i => Build.Add<Image>("tick" + (i + 1), p.transform));
                p.dayLabels = Build.Many(6, i => Build.Label("dayLabel" + (i + 1), p.transform));
                p.rewardLabels = Build.Many(6, i => Build.Label("rewardLabel" + (i + 1), p.transform));
            }));
            list.Add(Popup<DaillyChallengePopup>(PopupType.DaillyChallange, p => p.letterPrefab = Letter()));
            list.Add(Popup<WeeklyChallengePopup>(PopupType.WeeklyChallenge, p =>
            {
                for (int i = 0; i < 3; i++)
                {
                    p.lvls.Add(Build.Add<WeeklyChallengeLevelUI>("level" + (i + 1), p.transform));
                }
            }));
            list.Add(Popup<FacebookConnectPopup>(PopupType.FacebookConnect));
            list.Add(Popup<FacebookGroupPopup>(PopupType.FacebookGroup));
            list.Add(Popup<QuitPopup>(PopupType.QuitPopup));
            list.Add(Popup<RateUsPopup>(PopupType.RateUs));
            list.Add(Popup<MoreGamesPopup>(PopupType.MoreGames, p => p.moreGamesBtnPrefab = Engine.Prefab(() => Build.Node("MoreGamesButton", null, typeof(UI_MoreGamesButton))).GetComponent<UI_MoreGamesButton>()));
            list.Add(Popup<SimplePopup>(PopupType.SimplePopup));
            list.Add(Popup<BuySingleItemPopup>(PopupType.BuySingleItem));
            list.Add(Popup<NewSkinPopup>(PopupType.NewSkin));
            list.Add(Popup<TournamentPrizesPopup>(PopupType.TournamentPrizes));
            list.Add(Popup<TournamentResultPopup>(PopupType.TournamentResult, p =>
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject entry = Build.Node("entry" + (i + 1), p.transform);
                    entry.SetActive(false);
                    p.entries.Add(entry.AddComponent<TournamentResultEntry>());
                }
            }));
            list.Add(Popup<ChangeLogPopup>(PopupType.ChangeLog));
        }

        public static T Popup<T>(PopupType type, Action<T> wire = null) where T : BasePopup
        {
            T popup = null;
            Engine.Prefab(() =>
            {
                GameObject go = new GameObject(type + "Popup");
                Build.Animator(go, Build.Clip("Show", 0.3f, "OnShowed"), Build.Clip("Hide", 0.25f, "OnHided"));
                popup = go.AddComponent<T>();
                popup.Type = type;
                wire?.Invoke(popup);
                return go;
            });
            return popup;
        }

        private static GameObject Labelled(string name)
        {
            GameObject go = new GameObject(name);
            Build.Label("label", go.transform);
            return go;
        }

        public static GameObject Letter()
        {
            return Engine.Prefab(() =>
            {
                GameObject go = new GameObject("Letter");
                go.AddComponent<UiPausePanel_CollectableLetter>();
                return go;
            });
        }
    }
}
