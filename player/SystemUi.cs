// The game scene's wiring for settings and system (J35-J44), in its plainest working form: the main
// menu and settings panels (localized labels, mute button, cross-promotion video), the quality
// profile, change log pages, promoted games, the balance tool, the sound components and the
// system popups.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Player
{
    public static class SystemUi
    {
        /// <summary>
        /// Fills the main menu and settings panels, then puts the quality profile on the camera and
        /// the change-log pages and promoted games on the managers object, and builds the balance
        /// tool.
        /// </summary>
        public static void Wire(UI_Panel_MainMenu menu, UI_Panel_Settings settings)
        {
            Transform m = menu.transform;
            // Each of these labels gets a LocalizedLabel holding the key, not display text.
            Localized("playLabel", m, "__PLAY");
            Localized("shopLabel", m, "__SHOP");
            Localized("settingsLabel", m, "__SETTINGS");
            menu.achievementsCounter = Build.Node("achievementsCounter", m);
            menu.achievementsCounterLabel = Build.Label("label", menu.achievementsCounter.transform);
            menu.polishGroupBtn = Build.Node("polishGroupBtn", m);
            // A literal caption, not a localization key.
            Build.Label("label", menu.polishGroupBtn.transform, "Facebook");
            VideoAd(m);

            Transform s = settings.transform;
            Localized("titleLabel", s, "__SETTINGS");
            GameObject sound = Build.Node("soundBtn", s, typeof(Button));
            Mute_Text_Button mute = sound.AddComponent<Mute_Text_Button>();
            mute.label = Build.Label("label", sound.transform);
            // on and off hold keys in the same form as the Localized labels, which is why
            // isLocalized is set.
            mute.on = "__SOUND_ON";
            mute.off = "__SOUND_OFF";
            mute.isLocalized = true;

            // Objects drawn only at high quality.
            QualitySceneProfile quality = Build.Add<QualitySceneProfile>("QualityProfile", GameScene.Camera.transform);
            // The Bloom node is listed in the profile's objects.
            quality.objects.Add(Build.Node("Bloom", quality.transform));

            GameObject managers = GameScene.Managers;
            // AddRange appends to any pages already present; CheckChangeLog opens its popup only
            // when this list is non-empty.
            managers.GetComponent<ChangeLogController>().changeLog.AddRange(new[]
            {
                new ChangeLogData { sprite = Build.Sprite("changelog1"), textID = "__CHANGELOG_1" },
                new ChangeLogData { sprite = Build.Sprite("changelog2"), textID = "__CHANGELOG_2" }
            });
            // Replaces the games data outright rather than adding to it.
            managers.GetComponent<CrossPromotionManager>().gamesData = Games();

            // The developer's balance tool: its start button is hidden by the Balancer itself.
            Balancer balancer = Build.Add<Balancer>("Balancer", null);
            // The start button sits on the main menu.
            balancer.startSimulationBtn = Build.Node("startSimulationBtn", m);
            Build.Label("label", balancer.startSimulationBtn.transform, "Simulate");
            // The trigger is a child of the player object, so it moves with the player.
            balancer.balanceTrigger = Build.Node("BalanceTrigger", GameScene.PlayerObject.transform, typeof(BoxCollider), typeof(BalancerCollider));
            balancer.balanceTrigger.transform.localPosition = new Vector3(0f, 0f, 3f);
            balancer.balanceTrigger.GetComponent<BoxCollider>().isTrigger = true;
            // Centered 3 units ahead on z with a depth of 4, the box spans local z 1 to 5 and x
            // and y -15 to 15; isTrigger makes it report overlaps instead of blocking.
            balancer.balanceTrigger.GetComponent<BoxCollider>().size = new Vector3(30f, 30f, 4f);
            // One simulation setup.
            balancer.simulations.Add(new SimulationData { numberOfRuns = 2, time = 0.5f, scoreMultiplayer = 2, dailyBonusMultiplier = 1 });
        }

        private static void Localized(string name, Transform parent, string id)
        {
            // Creates the label under the parent and tags it with the key.
            Build.Label(name, parent).gameObject.AddComponent<PribeNex.LocalizedLabel>().id = id;
        }

        // The cross-promotion video under the main menu: it plays the next promoted game's video
        // each time the menu shows, and a tap opens that game's store page.
        private static void VideoAd(Transform parent)
        {
            // The video player, canvas group and button share one node, with an animator that has
            // the Idle and ShowAd states.
            GameObject go = Build.Node("VideoAd", parent, typeof(VideoPlayer), typeof(CanvasGroup), typeof(Button));
            Build.Animator(go, "Idle", "ShowAd");
            go.AddComponent<CallaFen.VideoAdPlayer>();
        }

        // The promoted games: two with a promo video, one for Android only, one for iOS only.
        private static CrossPlatformGamesScriptable Games()
        {
            // Created at run time, not loaded from an asset.
            CrossPlatformGamesScriptable games = ScriptableObject.CreateInstance<CrossPlatformGamesScriptable>();
            games.name = "CrossPlatformGames";
            games.gamesEntries.Add(Game("Sky Hopper", "skyhopper", true, true, true));
            games.gamesEntries.Add(Game("Word Farm", "wordfarm", true, true, true));
            // Arguments are android, ios, video: here the store URL is set, iosUrl is empty and
            // videoAd is null.
            games.gamesEntries.Add(Game("Block Builder", "blockbuilder", true, false, false));
            games.gamesEntries.Add(Game("Tower Tales", "towertales", false, true, false));
            return games;
        }

        /// <summary>
        /// The bundle id and both store URLs derive from id; a platform the game isn't on gets an
        /// empty URL.
        /// </summary>
        private static MoreGamesEntry Game(string name, string id, bool android, bool ios, bool video)
        {
            return new MoreGamesEntry
            {
                name = name,
                bundleID = "com.example." + id,
                playstoreUrl = android ? "https://play.example/store/apps/details?id=com.example." + id : "",
                iosUrl = ios ? "https://apps.example/app/" + id : "",
                gameBanner = Build.Sprite(id + "_banner"),
                videoAd = video ? new VideoClip { name = id + "_promo" } : null
            };
        }

        // One sound component per sound type the scripts play.
        public static void WireSound(SoundManager sound)
        {
            Transform root = sound.transform;
            // One node per enum value, named after that value; min and max pitch are equal, so the
            // pitch does not vary.
            foreach (Sfx_Single type in Enum.GetValues(typeof(Sfx_Single)))
            {
                // The AudioSource is added on the same node as the SfxSingle component.
                SfxSingle sfx = Build.Node(type.ToString(), root, typeof(AudioSource)).AddComponent<SfxSingle>();
                sfx.sfxType = type;
                sfx.minPith = 1f;
                sfx.maxPith = 1f;
                sound.sfxSinleSounds.Add(sfx);
            }
            foreach (Sfx_Random type in Enum.GetValues(typeof(Sfx_Random)))
            {
                SfxRandom sfx = Build.Add<SfxRandom>(type.ToString(), root);
                sfx.sfxRandomType = type;
                sfx.minPith = 1f;
                sfx.maxPith = 1f;
                // Two clips, each named by type and index.
                sfx.clips = Build.Many(2, i => new AudioClip { name = type + "_" + i });
                sound.sfxRandomSounds.Add(sfx);
            }
            foreach (Sfx_Sequence type in Enum.GetValues(typeof(Sfx_Sequence)))
            {
                SfxSeqence sfx = Build.Add<SfxSeqence>(type.ToString(), root);
                sfx.seqenceType = type;
                sfx.minPith = 1f;
                sfx.maxPith = 1f;
                // Sequences get three clips.
                sfx.seqenceClips = Build.Many(3, i => new AudioClip { name = type + "_" + i });
                sound.sfxSeqences.Add(sfx);
            }
            foreach (Sfx_MainMusic type in Enum.GetValues(typeof(Sfx_MainMusic)))
            {
                // Music and ambient components get only their type here.
                SfxMainMusic sfx = Build.Add<SfxMainMusic>(type.ToString(), root);
                sfx.type = type;
                sound.mainMusicClips.Add(sfx);
            }
            foreach (Sfx_Ambient type in Enum.GetValues(typeof(Sfx_Ambient)))
            {
                SfxAmbient sfx = Build.Add<SfxAmbient>(type.ToString(), root);
                sfx.type = type;
                sound.sfxAmbients.Add(sfx);
            }
            sound.coinSequence = Build.Add<SfxCoinSequence>("CoinSequence", root);
            // Three AudioSources under the coin sequence node.
            sound.coinSequence.sources = Build.Many(3, i => Build.Add<AudioSource>("coin" + i, sound.coinSequence.transform));
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<QuitPopup>(PopupType.QuitPopup));
            list.Add(Popups.Popup<RateUsPopup>(PopupType.RateUs));
            // MoreGames gets a button prefab carrying UI_MoreGamesButton.
            list.Add(Popups.Popup<MoreGamesPopup>(PopupType.MoreGames, p => p.moreGamesBtnPrefab = Engine.Prefab(() => Build.Node("MoreGamesButton", null, typeof(UI_MoreGamesButton))).GetComponent<UI_MoreGamesButton>()));
            list.Add(Popups.Popup<FacebookGroupPopup>(PopupType.FacebookGroup));
            list.Add(Popups.Popup<ChangeLogPopup>(PopupType.ChangeLog));
            list.Add(Popups.Popup<SimplePopup>(PopupType.SimplePopup));
        }
    }
}
