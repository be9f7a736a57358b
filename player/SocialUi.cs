// The game scene's wiring for social (J30-J34): its panels and popups, in their plainest working form.
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class SocialUi
    {
        // Leaderboards: global (the top 30 and the player's row), friends and hall-of-fame tabs.
        // Contest: the tournament tab (the top 25 and the player's row).
        public static void Wire(UI_Panel_Leaderboards leaderboards, UI_Panel_Contest contest)
        {
            // The third argument names the tab shown first, and it must equal one of the tab ids
            // given after it; here "Global" matches the first tab.
            leaderboards.subController = Tabs("LeaderboardsTabs", leaderboards.transform, "Global",
                Tab<SubPanelGlobalLeaderboard>("Global", p => Entries(p.currentEntries, 31, p.transform)),
                Tab<SubPanelFriendLeaderboard>("Friends", p =>
                {
                    // The friends and hall-of-fame tabs add rows at run time from a row prefab
                    // into their container instead of using pre-created rows.
                    p.entryPrefab = EntryPrefab();
                    p.container = Build.Node("container", p.transform).transform;
                    p.fakeFriendList = Build.Node("fakeFriendList", p.transform);
                    Build.Label("label", p.fakeFriendList.transform, "Connect with Facebook to play with friends");
                    // Starts inactive, like every node made by Hidden.
                    p.noFriendsObject = Hidden("noFriendsObject", p.transform);
                }),
                Tab<SubPanelHallOfFame>("HallOfFame", p =>
                {
                    p.entryPrefab = EntryPrefab();
                    p.seperator = Engine.Prefab(() => new GameObject("Separator"));
                    p.container = Build.Node("container", p.transform).transform;
                }));
            contest.subController = Tabs("ContestTabs", contest.transform, "Tournament",
                Tab<SubPanelTournament>("Tournament", p =>
                {
                    // Twenty-six rows are the top 25 plus the player's row.
                    Entries(p.prespawnedEntries, 26, p.transform);
                    p.timer = Hidden("timer", p.transform);
                    p.btnResult = Hidden("btnResult", p.transform);
                    p.noTournamnet = Hidden("noTournamnet", p.transform);
                    p.currentTournamentObject = Hidden("currentTournamentObject", p.transform);
                    // These labels sit inside the hidden nodes, so each one shows only when its
                    // parent node is activated.
                    p.tournamentTimer = Build.Label("tournamentTimer", p.timer.transform);
                    p.lastWeekBtnLabel = Build.Label("lastWeekBtnLabel", p.btnResult.transform);
                    p.currentWeekLabel = Build.Label("currentWeekLabel", p.currentTournamentObject.transform);
                }));
            // The Awards tab's content object is created by ProgressUi, and the friend-rewards
            // component is added onto it.
            FriendRewards(ProgressUi.AddTab("friendRewards"));

            // The run panel's friend-goal bar (opened and closed whole): the friend's avatar and
            // the points left.
            UI_Panel_InGame inGame = leaderboards.transform.parent.GetComponentInChildren<UI_Panel_InGame>(true);
            // The label and avatar are created as children of the animator's object, so
            // deactivating that one object hides the whole bar.
            inGame.socialGoalAnimator = Build.Animator(Build.Node("socialGoal", inGame.transform), "Show");
            inGame.socialGoalLabel = Build.Label("label", inGame.socialGoalAnimator.transform);
            inGame.avatarImage = Build.Add<RawImage>("avatar", inGame.socialGoalAnimator.transform);
            // Deactivated last, after its children exist, so the bar starts hidden.
            inGame.socialGoalAnimator.gameObject.SetActive(false);
        }

        // The Awards panel's friend-rewards tab: the friends' run counts with their rewards.
        private static void FriendRewards(GameObject content)
        {
            // The component goes on the tab content itself; the social panel and the not-connected
            // panel are its siblings' parents under that content.
            UI_SubpanelFriendsRewards p = content.AddComponent<UI_SubpanelFriendsRewards>();
            p.socialPanel = Build.Node("socialPanel", content.transform);
            p.notSocialPlanel = Build.Node("notSocialPanel", content.transform);
            Build.Label("label", p.notSocialPlanel.transform, "Connect with Facebook");
            p.container = Build.Node("container", p.socialPanel.transform).transform;
            // The factory returns the entry's GameObject, and GetComponent takes the entry
            // component from what Engine.Prefab returns.
            p.entryPrefab = Engine.Prefab(() =>
            {
                GameObject go = new GameObject("FriendRewardEntry");
                UI_FriendRewardEntry entry = go.AddComponent<UI_FriendRewardEntry>();
                // Both states start hidden, and the amount label lives inside the in-progress
                // state.
                entry.inProgress = Hidden("inProgress", go.transform);
                entry.readyToClaim = Hidden("readyToClaim", go.transform);
                entry.amountLabel = Build.Label("amountLabel", entry.inProgress.transform);
                Build.Label("label", entry.readyToClaim.transform, "Claim");
                return go;
            }).GetComponent<UI_FriendRewardEntry>();
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<FacebookConnectPopup>(PopupType.FacebookConnect));
            list.Add(Popups.Popup<TournamentPrizesPopup>(PopupType.TournamentPrizes));
            list.Add(Popups.Popup<TournamentResultPopup>(PopupType.TournamentResult, p =>
            {
                // Three result rows, named entry1 to entry3, each hidden with a
                // TournamentResultEntry added.
                for (int i = 0; i < 3; i++)
                {
                    p.entries.Add(Hidden("entry" + (i + 1), p.transform).AddComponent<TournamentResultEntry>());
                }
            }));
            list.Add(Popups.Popup<MessagePopup_NewHighscore>(PopupType.Msg_NewHighscore, p =>
            {
                p.mainAnimation = Hidden("mainAnimation", p.transform);
                p.closeBtn = Hidden("closeBtn", p.transform);
            }));
        }

        /// <summary>
        /// Tab buttons are built without a parent and are moved under the controller here; the
        /// order of tabs becomes the order of subcategories.
        /// </summary>
        private static ViewSubCategoryController Tabs(string name, Transform panel, string first, params ViewSubCategory[] tabs)
        {
            ViewSubCategoryController controller = Build.Add<ViewSubCategoryController>(name, panel);
            foreach (ViewSubCategory tab in tabs)
            {
                // Passing false keeps each button's local position, rotation and scale instead of
                // its world ones.
                tab.transform.SetParent(controller.transform, false);
                controller.subcategories.Add(tab);
            }
            controller.defaultSubcategory = first;
            return controller;
        }

        // A tab button (Button, Animator with the "Disabled" state) and its content, hidden until shown.
        private static ViewSubCategory Tab<T>(string id, System.Action<T> wire) where T : Component
        {
            // Built with no parent; Tabs parents it under its controller.
            GameObject button = Build.Node(id + "Tab", null, typeof(Button));
            Build.Animator(button, "Normal", "Disabled");
            ViewSubCategory tab = button.AddComponent<ViewSubCategory>();
            tab.id = id;
            // The content is a hidden child of the button named by the tab id, so the controller
            // can switch it on when the tab is chosen.
            tab.content = Hidden(id, button.transform);
            // The freshly added component is handed to wire, so its fields are filled before the
            // tab is returned to Tabs.
            wire(tab.content.AddComponent<T>());
            return tab;
        }

        private static GameObject Hidden(string name, Transform parent)
        {
            GameObject go = Build.Node(name, parent);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Appends count hidden rows named entry1 to entryN; list[i] addresses the row just added
        /// only when the list starts empty.
        /// </summary>
        private static void Entries(List<UiLeaderboardEntry> list, int count, Transform parent)
        {
            for (int i = 0; i < count; i++)
            {
                list.Add(Hidden("entry" + (i + 1), parent).AddComponent<UiLeaderboardEntry>());
                list[i].bckColors = Colors();
            }
        }

        // A leaderboard row's backgrounds: even, odd, the player's own.
        private static Color[] Colors()
        {
            // Each call returns a new array, so no two rows share one.
            return new[] { Color.white, new Color(0.9f, 0.9f, 0.9f), Color.yellow };
        }

        /// <summary>
        /// Shared by the friends and hall-of-fame tabs; the row is built with no parent and gets
        /// its own background colors.
        /// </summary>
        private static GameObject EntryPrefab()
        {
            return Engine.Prefab(() =>
            {
                UiLeaderboardEntry entry = Build.Add<UiLeaderboardEntry>("LeaderboardEntry", null);
                entry.bckColors = Colors();
                return entry.gameObject;
            });
        }
    }
}
