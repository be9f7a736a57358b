// The track: the Resources folders of blocks that InteractiveManager loads (coins and the three
// obstacle sets here; powerups, jet patterns, tutorial and unique items in InRun), the placeholder
// prefabs it fills them with, its progression sets, the run's InputUnblocker and the destroy-effect
// pool. Blocks span z 0..20 from their origin (the manager places one every 25-36 units); every
// placeholder sits on a lane of PlayerRig's geometry: x = -5, -3.54, 0, 3.54, 5 at y = 0.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Track
    {
        public static readonly float[] Lanes = { -PlayerRig.SlotX, -PlayerRig.SlotX * Mathf.Sqrt(0.5f), 0f, PlayerRig.SlotX * Mathf.Sqrt(0.5f), PlayerRig.SlotX };

        public static void RegisterResources()
        {
            for (int lane = 0; lane < Lanes.Length; lane++)
            {
                float x = Lanes[lane];
                float other = Lanes[(lane + 2) % Lanes.Length];
                // A line of eight coins down one lane.
                Register("Coins", "Coins" + lane, InteractiveBlockType.Coins, b => Line(b, x, 0f, 8));
                // One 1x1 obstacle, with coins before it in another lane.
                Register("ObstaclesEasy", "Easy" + lane, InteractiveBlockType.ObstaclesEasy, b =>
                {
                    Place(b, PlaceHolderType.Pattern_1x1, x, 10f);
                    Line(b, other, 4f, 4);
                });
                // One 1x2 obstacle across two lanes (the last block's moves when activated).
                float pair = lane < 4 ? (Lanes[lane] + Lanes[lane + 1]) / 2f : (Lanes[2] + Lanes[3]) / 2f;
                Register("ObstacleMedium", "Medium" + lane, InteractiveBlockType.ObstacleMedium,
                    b => Place(b, lane < 4 ? PlaceHolderType.Pattern_1x2 : PlaceHolderType.Pattern_1x2_Dynamic, pair, 10f));
                // A moving 1x2 obstacle, then a 1x1 in a lane it left free.
                Register("ObstacleHard", "Hard" + lane, InteractiveBlockType.ObstacleHard, b =>
                {
                    Place(b, PlaceHolderType.Pattern_1x2_Dynamic, pair, 2f);
                    Place(b, PlaceHolderType.Pattern_1x1, other, 16f);
                });
            }
            InRun.RegisterResources();
        }

        private static void Register(string folder, string name, InteractiveBlockType type, Action<Transform> content)
        {
            Resources.Register("Collections/" + folder + "/" + name, Engine.Prefab(() =>
            {
                GameObject block = Player.Build.Node(name, null);
                block.AddComponent<InteractiveBlock>().type = type;
                content(block.transform);
                return block;
            }));
        }

        // A placeholder of the type at (x, 0, z) in the block; InteractiveBlock.Init puts the
        // type's prefab there.
        public static void Place(Transform block, PlaceHolderType type, float x, float z)
        {
            GameObject spot = Player.Build.Node(type.ToString(), block);
            spot.AddComponent<InteractivePlaceHolder>().type = type;
            spot.transform.localPosition = new Vector3(x, 0f, z);
        }

        private static void Line(Transform block, float x, float z, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Place(block, PlaceHolderType.Coin, x, z + 2f * i);
            }
        }

        public static void Wire(InteractiveManager interactive)
        {
            interactive.intervalRange = new Vector2(25f, 36f);
            interactive.gameProgression.Add(Set("Start", 0f, 50, 40, 10, 0));
            interactive.gameProgression.Add(Set("Warm", 0.3f, 35, 30, 25, 10));
            interactive.gameProgression.Add(Set("Busy", 0.6f, 25, 20, 30, 25));
            interactive.gameProgression.Add(Set("Top", 0.9f, 20, 10, 35, 35));
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Coin, prefab = CoinPrefab() });
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Pattern_1x1, prefab = ObstaclePrefab("Obstacle1x1", 1.5f, false) });
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Pattern_1x2, prefab = ObstaclePrefab("Obstacle1x2", 4.5f, false) });
            interactive.placeHolderData.Add(new PladeHolderData { type = PlaceHolderType.Pattern_1x2_Dynamic, prefab = ObstaclePrefab("Obstacle1x2Dynamic", 4.5f, true) });

            // Input unlocks when character B crosses this line, a second into the run.
            BoxCollider unblocker = Player.Build.Add<BoxCollider>("InputUnblocker", null);
            unblocker.gameObject.AddComponent<InputUnblocker>();
            unblocker.isTrigger = true;
            unblocker.size = new Vector3(30f, 10f, 1f);
            unblocker.transform.position = new Vector3(0f, 0f, 12f);

            FxController fx = GameScene.Fx.GetComponent<FxController>();
            PlayerRig.WireFx(fx);
            SimplePull pool = Player.Build.Add<SimplePull>("OnDestroyPool", fx.transform);
            pool.prefab = Engine.Prefab(() =>
            {
                PulledObject puff = Player.Build.Add<PulledObject>("OnDestroyFx", null);
                puff.particles = new[] { puff.gameObject.AddComponent<ParticleSystem>() };
                return puff.gameObject;
            });
            fx.GetComponentInChildren<Puller>().onDestroyPull = pool;
            // The magnet powerup widens both characters' magnets.
            GameScene.Session.GetComponentInChildren<PowerupMagnet>().magnetColliders =
                GameScene.PlayerObject.GetComponentsInChildren<PlayerMagnet>().Select(m => m.GetComponent<CapsuleCollider>()).ToArray();

            InRun.WireTrack(interactive);
        }

        private static ProgressionSet Set(string name, float from, int coins, int easy, int medium, int hard)
        {
            return new ProgressionSet { name = name, precentage = from, balance = new ObstacleBalanceData { coins = coins, easy = easy, medium = medium, hard = hard } };
        }

        private static GameObject CoinPrefab()
        {
            return Engine.Prefab(() =>
            {
                BoxCollider box = Player.Build.Add<BoxCollider>("Coin", null);
                box.isTrigger = true;
                Coin coin = box.gameObject.AddComponent<Coin>();
                coin.icon = Player.Build.Node("icon", box.transform).transform;
                return box.gameObject;
            });
        }

        // An obstacle `width` across (x), 5 high, 2 deep; a dynamic one plays its skin's Activate
        // 1.6 s after the Activator reaches it.
        private static GameObject ObstaclePrefab(string name, float width, bool dynamic)
        {
            return Engine.Prefab(() =>
            {
                BoxCollider box = Player.Build.Add<BoxCollider>(name, null);
                box.isTrigger = true;
                box.size = new Vector3(width, 5f, 2f);
                Obstacle obstacle = box.gameObject.AddComponent<Obstacle>();
                obstacle.isDynamic = dynamic;
                GameObject skin = Player.Build.Node("Skin", box.transform);
                Player.Build.Animator(skin, "Idle", "Activate");
                skin.SetActive(false);
                obstacle.skins.Add(skin);
                obstacle.onDestroyFxSlot = Player.Build.Node("FxSlot", box.transform).transform;
                return box.gameObject;
            });
        }
    }
}
