// The game scene's wiring for what happens in a run (J13-J19): the powerups, boosts and shield on
// the session object, the pickups, rockets and tutorial blocks of the track, the lane warnings,
// the tutorial's hand and label, and the weather on FxController.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Wire runs when the session object is built, RegisterResources registers the track's block
    /// prefabs under resource paths, and WireTrack runs once the UI exists; Wire must come before
    /// WireTrack, which reads the session it stores.
    /// </summary>
    public static class InRun
    {
        /// <summary>
        /// Set by Wire and read by WireTrack; it stays null until Wire has run.
        /// </summary>
        private static GameObject _session;

        public static void Wire(GameObject session)
        {
            _session = session;
            PowerupManager powerups = session.GetComponent<PowerupManager>();
            foreach (Type type in new[] { typeof(PowerupDoubleScore), typeof(PowerupMagnet), typeof(PowerupJet), typeof(PowerupSpeedBoost), typeof(PowerupStartBoost) })
            {
                // Each powerup becomes a child of the session and is added to availablePowerups in
                // the order listed.
                powerups.availablePowerups.Add((BasePowerup)Build.Node(type.Name, session.transform).AddComponent(type));
            }
            // Lists indexed by character slot; skins replace their entries when created.
            PowerupJet jet = session.GetComponentInChildren<PowerupJet>();
            // Two inactive jet objects, Jet0 and Jet1, one per character slot, under the jet
            // powerup.
            jet.jets.AddRange(Build.Many(2, i => Inactive(Build.Node("Jet" + i, jet.transform))));
            // Two null entries hold the slots open until skins fill them.
            session.GetComponentInChildren<PowerupSpeedBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);
            session.GetComponentInChildren<PowerupStartBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);

            // The jet lifts the rotator that carries both characters; the magnet widens each
            // character's magnet capsule (PlayerRig).
            jet.playerPivot = GameScene.PlayerObject.GetComponent<StateMovement>().playerRotator;
            // PlayerRig puts one PlayerMagnet under each slot, so this finds both capsules;
            // GetComponentsInChildren skips inactive ones by default.
            session.GetComponentInChildren<PowerupMagnet>().magnetColliders =
                GameScene.PlayerObject.GetComponentsInChildren<PlayerMagnet>().Select(m => m.GetComponent<CapsuleCollider>()).ToArray();
        }

        public static void RegisterResources()
        {
            // Blocks span z 0..20 (Track.cs); pickups sit in the lanes the characters start in.
            Block("Collections/Powerups/Powerup", 2, InteractiveBlockType.Powerup, (b, n) => Holder(b, PlaceHolderType.Collectable_Item, n == 1 ? PlayerRig.SlotX : -PlayerRig.SlotX, 0f, 10f));
            Block("Collections/UniqueItems/UniqueItem", 2, InteractiveBlockType.UniqueItem, (b, n) => Holder(b, PlaceHolderType.UniqueItem, n == 1 ? PlayerRig.SlotX : -PlayerRig.SlotX, 0f, 10f));
            // Coins in the air, at the height the jet lifts the characters to.
            Block("Collections/JetPatterns/Jet", 6, InteractiveBlockType.JetPack, (b, n) =>
            {
                // Three rows at z = 0, 10 and 20, with one coin per lane at y = 16, and the same
                // layout in all six Jet blocks.
                for (int row = 0; row < 3; row++)
                {
                    foreach (float x in Track.Lanes)
                    {
                        Holder(b, PlaceHolderType.Coin, x, 16f, row * 10f);
                    }
                }
            });
            // Rockets: one block among the medium and one among the hard obstacles.
            Block("Collections/ObstacleMedium/Rockets", 1, InteractiveBlockType.ObstacleMedium, (b, n) => Holder(b, PlaceHolderType.Rocket, -5f, 0f, 10f));
            Block("Collections/ObstacleHard/Rockets", 1, InteractiveBlockType.ObstacleHard, (b, n) =>
            {
                // The rocket at x = 2.5 meets the character at x = 3.54, as PlayerRig notes, and
                // the one at -5 sits in the outer lane further on.
                Holder(b, PlaceHolderType.Rocket, 2.5f, 0f, 4f);
                Holder(b, PlaceHolderType.Rocket, -5f, 0f, 16f);
            });
            // The tutorial (no other block comes while it runs): a swipe left, a swipe right, then the
            // end, each across the whole track.
            Block("Collections/Tutorial/Tutorial", 1, InteractiveBlockType.Tutorial, (b, n) =>
            {
                TutorialStep[] steps = { TutorialStep.SwipeLeft, TutorialStep.SwipeRight, TutorialStep.FinishTutorial };
                for (int i = 0; i < steps.Length; i++)
                {
                    GameObject trigger = Collider(Build.Node(steps[i].ToString(), b, typeof(TutorialTrigger)), 30f, 10f, 2f);
                    trigger.GetComponent<TutorialTrigger>().id = steps[i];
                    // The triggers sit at z = 10, 45 and 80, 35 apart, and each is 30 wide so it
                    // spans every lane.
                    trigger.transform.localPosition = new Vector3(0f, 0f, 10f + 35f * i);
                }
            });
        }

        // Runs after the UI is built (GameScene.Build → Track.Wire).
        public static void WireTrack(InteractiveManager interactive)
        {
            // Track.cs lists Coin and the obstacle patterns; these are the others (one entry a type).
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Collectable_Item, prefab = Engine.Prefab(CollectableSlot) });
            // Each prefab is made by Engine.Prefab from one of the factory methods below.
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.UniqueItem, prefab = Engine.Prefab(UniqueItem) });
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Rocket, prefab = Engine.Prefab(Rocket) });

            // This path exists because GameScene names the panel objects after their types without
            // the "UI_Panel_" prefix.
            Transform inGame = GameScene.Canvas.transform.Find("Panels/InGame");
            UI_Panel_InGame panel = inGame.GetComponent<UI_Panel_InGame>();
            // One timer icon per powerup and the shield (ids as BasePowerup and ShieldController ask).
            foreach (string id in Enum.GetNames(typeof(PowerupType)).Concat(new[] { "Shield" }).Where(id => panel.iconRef.All(r => r.id != id)))
            {
                panel.iconRef.Add(Engine.Prefab(() =>
                {
                    UiTimerIcon icon = Build.Add<UiTimerIcon>(id + "Icon", null);
                    icon.id = id;
                    icon.bar = Build.Add<Image>("bar", icon.transform);
                    Build.Label("label", icon.transform, id);
                    return icon.gameObject;
                }).GetComponent<UiTimerIcon>());
            }

            // The shield button and the pre-run boosts, hidden while the tutorial runs.
            Transform buttons = Build.Node("InRunButtons", inGame).transform;
            // Passing true lets the search find the manager even while it is inactive.
            GameScene.Canvas.GetComponentInChildren<UI_GamePlayManager>(true).hidedDuringTutorial.Add(buttons.gameObject);
            ShieldController shield = GameScene.Managers.GetComponent<ShieldController>();
            shield.btnShield = Build.Node("ShieldButton", buttons);
            shield.shieldText = Build.Label("count", shield.btnShield.transform);
            // The shield effect hangs under the player and starts out inactive.
            shield.shieldsFx.Add(Inactive(Build.Node("ShieldFx", GameScene.PlayerObject.transform)));

            PreLevelBoostManager boosts = _session.GetComponent<PreLevelBoostManager>();
            GameObject boostPanel = Build.Node("PreLevelBoost", buttons, typeof(CanvasGroup));
            boosts.canvasGroup = boostPanel.GetComponent<CanvasGroup>();
            // With a single state name, Build.Animator makes one 0.5-second clip called "Show".
            boosts.panelAnimation = Build.Animator(boostPanel, "Show");
            boosts.startBoostBtn = Build.Node("StartBoostButton", boostPanel.transform);
            boosts.startBoostLabel = Build.Label("count", boosts.startBoostBtn.transform);
            boosts.scoreBoostBtn = Build.Node("ScoreBoostButton", boostPanel.transform);
            boosts.scoreBoostLabel = Build.Label("count", boosts.scoreBoostBtn.transform);
            // The panel is hidden only after all of its children are wired.
            boostPanel.SetActive(false);

            // The banner that names a used boost.
            UI_CollectedItemVfx banner = GameScene.Canvas.GetComponentInChildren<UI_CollectedItemVfx>(true);
            // The banner is set up only once; a later call finds anim already set and leaves it as
            // it is.
            if (banner.anim == null)
            {
                banner.anim = Build.Animator(banner.gameObject, "Idle", "Show");
                banner.image = Build.Add<Image>("image", banner.transform);
                banner.label = Build.Label("label", banner.transform);
            }

            // A warning per rocket lane, in lane order.
            Transform warnings = Build.Node("RocketWarnings", inGame).transform;
            // Five labels, Lane0 to Lane4, start inactive and match the rocket lanes x = -5, -2.5,
            // 0, 2.5, 5 by index.
            GameScene.Managers.GetComponent<RocketWarningController>().rocketIndicators.AddRange(
                Build.Many(5, i => Inactive(Build.Label("Lane" + i, warnings, "rocket!").gameObject)));

            // The tutorial's hand (Left/Right show the swipe to make) and its label.
            TutorialManager tutorial = GameScene.Managers.GetComponent<TutorialManager>();
            GameObject hand = Build.Node("TutorialHand", GameScene.Canvas.transform, typeof(TutorialAnimationFx));
            // Idle is zero-length and the default, while Left and Right each last one second and
            // fire OnTapGlass at their end, since Build.Clip places events at the clip's length.
            tutorial.uiAnimation = Build.Animator(hand, Build.Clip("Idle", 0f), Build.Clip("Left", 1f, "OnTapGlass"), Build.Clip("Right", 1f, "OnTapGlass"));
            Inactive(hand);
            // The label's parent starts inactive, so the label is hidden along with it.
            tutorial.tutorialLabel = Build.Label("label", Inactive(Build.Node("Tutorial", GameScene.Canvas.transform)).transform);

            // Weather: lightning bolts over the track.
            FxController fx = GameScene.Fx.GetComponent<FxController>();
            // Two bolts, each with a SpriteRenderer and an animator with Idle and Play states.
            fx.bolts = Build.Many(2, i =>
            {
                GameObject bolt = Build.Node("Bolt" + i, fx.transform, typeof(SpriteRenderer));
                return new LightBoltData { anim = Build.Animator(bolt, "Idle", "Play"), ren = bolt.GetComponent<SpriteRenderer>() };
            });
            fx.lightboltSprites = Build.Many(2, i => Build.Sprite("Lightning" + i));
        }

        private static GameObject CollectableSlot()
        {
            // A single 1.5-wide trigger slot carries all four item kinds as inactive children,
            // each one listed in slot.items.
            CollectableItem slot = Collider(Build.Node("CollectableItem", null, typeof(CollectableItem)), 1.5f, 2f, 2f).GetComponent<CollectableItem>();
            Powerup powerup = Build.Add<Powerup>("Powerup", slot.transform);
            // Five inactive skins, named by casting 0 through 4 to PowerupType.
            powerup.skins = Build.Many(5, i => Inactive(Build.Node(((PowerupType)i).ToString(), powerup.transform)));
            CollectableLetter letter = Build.Add<CollectableLetter>("Letter", slot.transform);
            letter.textMesh = Build.Add<TextMesh>("text", letter.transform);
            Item(slot, CollectableItemType.Powerup, powerup.gameObject);
            Item(slot, CollectableItemType.Letter, letter.gameObject);
            Item(slot, CollectableItemType.MysteryBox, Build.Node("MysteryBox", slot.transform, typeof(MysteryBox)));
            Item(slot, CollectableItemType.Lolipop, Build.Node("Lolipop", slot.transform, typeof(CollectableLolipop)));
            return slot.gameObject;
        }

        private static void Item(CollectableItem slot, CollectableItemType type, GameObject reference)
        {
            // Each referenced object is deactivated as it is registered.
            slot.items.Add(new ColectableItemData { type = type, reference = Inactive(reference) });
        }

        private static GameObject UniqueItem()
        {
            CollectableUniqueItem item = Collider(Build.Node("UniqueItem", null, typeof(CollectableUniqueItem)), 1.5f, 2f, 2f).GetComponent<CollectableUniqueItem>();
            item.sprite = Build.Add<SpriteRenderer>("sprite", item.transform);
            return item.gameObject;
        }

        // A launcher in its lane whose missile starts 100 units ahead, high, and comes down the lane.
        private static GameObject Rocket()
        {
            Obstacle_Rocket rocket = Collider(Build.Node("Rocket", null, typeof(Obstacle_Rocket)), 1.5f, 3f, 2f).GetComponent<Obstacle_Rocket>();
            rocket.onDestroyFxSlot = rocket.transform;
            // A linear curve from 10 at time 0 down to 0 at time 1.
            rocket.curve = AnimationCurve.Linear(0f, 10f, 1f, 0f);
            rocket.missle = Build.Node("Missle", rocket.transform).transform;
            // The missile body has its own collider and a link back to its launcher.
            ObstacleRocketMissle body = Collider(Build.Node("Body", rocket.missle, typeof(ObstacleRocketMissle)), 1.5f, 2f, 3f).GetComponent<ObstacleRocketMissle>();
            body.main = rocket;
            body.onDestroyFxSlot = body.transform;
            rocket.missleInteractive = body;
            rocket.missleLocalObject = body.transform;
            return rocket.gameObject;
        }

        /// <summary>
        /// Registers count prefabs under the paths path1 to pathN; each object is named after the
        /// last path segment plus n, so "Collections/ObstacleHard/Rockets" with n = 1 gives
        /// "Rockets1", and fill receives that same n, starting at 1.
        /// </summary>
        private static void Block(string path, int count, InteractiveBlockType type, Action<Transform, int> fill)
        {
            for (int n = 1; n <= count; n++)
            {
                string name = path.Substring(path.LastIndexOf('/') + 1) + n;
                Resources.Register(path + n, Engine.Prefab(() =>
                {
                    InteractiveBlock block = Build.Add<InteractiveBlock>(name, null);
                    block.type = type;
                    fill(block.transform, n);
                    return block.gameObject;
                }));
            }
        }

        private static void Holder(Transform block, PlaceHolderType type, float x, float y, float z)
        {
            // The holder is named after its type, so a block's children show what each one spawns.
            InteractivePlaceHolder holder = Build.Add<InteractivePlaceHolder>(type.ToString(), block);
            holder.type = type;
            holder.transform.localPosition = new Vector3(x, y, z);
        }

        private static GameObject Collider(GameObject go, float x, float y, float z)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Returns its argument, so it can wrap a construction call inline.
        /// </summary>
        private static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }
    }
}
