// The player object of the game scene: the controller, its four states, the rotator that turns the
// two characters around the tube, their triggers and magnets, and the Activator and Deactivator
// colliders that wake and retire the track ahead and behind.
//
// Lane geometry (shared with Track.cs and InRun.cs): the player runs along +Z at x = 0. The rotator
// sits at the player's place and turns round Y by rotationAngles[i] = (i - 7) * 45 degrees
// (index 7 straight ahead; swipe right = +1). The two characters ride on it at its middle, slot 0
// (trigger "B", playerId 0) at x = +5 and slot 1 (trigger "A", playerId 1) at x = -5, so the pair
// turns about its own middle: side by side (index 7, 3, 11 swapped), diagonal (even indices,
// x = +-3.54) and one behind the other (1, 5, 9, 13; both at x = 0). The track's lanes are the x
// that the characters reach: -5, -3.54, 0, 3.54, 5. A character's trigger is 1 wide, 2 high, 1 deep at
// y = 0; a pickup or obstacle meets it when its collider, centred on a lane at y = 0, spans the
// character's x; one-lane colliders are 1.5 wide, so the outer lanes, 1.46 apart, stay apart. Rockets
// stand where Obstacle_Rocket indexes lanes (x = -5, -2.5, 0, 2.5, 5): one at +-2.5 meets +-3.54.
// Each character carries a magnet capsule (radius 1.3, 9 while the magnet powerup
// holds, PowerupMagnet.magnetColliders) that pulls coins to that character.
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class PlayerRig
    {
        public const float SlotX = 5f;

        public static GameObject Build()
        {
            GameObject player = Player.Build.Node("Player", null, typeof(Rigidbody), typeof(PlayerController), typeof(PlayerAnimationController),
                typeof(StateMenu), typeof(StateMovement), typeof(StateKilled), typeof(StatePaused));
            player.tag = "PlayerContainer";
            player.GetComponent<Rigidbody>().isKinematic = true;
            PlayerController controller = player.GetComponent<PlayerController>();
            player.GetComponent<StateMenu>().stateID = "Menu";
            player.GetComponent<StatePaused>().stateID = "Paused";
            player.GetComponent<StateKilled>().stateID = "Killed";
            StateMovement movement = player.GetComponent<StateMovement>();
            movement.stateID = "Movement";
            movement.playerSpeedRange = new Vector2(12f, 30f);
            movement.rotationAngles = Enumerable.Range(0, 15).Select(i => (i - 7) * 45f).ToArray();
            // The rotator stands 10 units behind its mount (StateMovement.ResetPlayerRotator), which
            // is 10 ahead of the player, so the pair turns at the player's place.
            Transform rotator = Player.Build.Node("Rotator", Player.Build.Node("RotatorMount", player.transform).transform).transform;
            rotator.parent.localPosition = new Vector3(0f, 0f, 10f);
            rotator.localPosition = new Vector3(0f, 0f, -10f);
            movement.playerRotator = rotator;

            PlayerAnimationController animation = player.GetComponent<PlayerAnimationController>();
            animation.cameraAnimator = Player.Build.Animator(Player.Build.Node("CameraRig", player.transform), "Menu", "InGame", "Jet", "OnKilled");
            animation.cameraHitContainer = Player.Build.Animator(Player.Build.Node("CameraHit", player.transform), "Idle", "Hide");
            animation.orginalPatrents = new Transform[2];
            animation.eyeSlots = new Animator[2];
            for (int slot = 0; slot < 2; slot++)
            {
                Transform parent = Player.Build.Node("Slot" + slot, rotator).transform;
                parent.localPosition = new Vector3(slot == 0 ? SlotX : -SlotX, 0f, 0f);
                animation.orginalPatrents[slot] = parent;
                animation.animators.Add(Player.Build.Animator(Player.Build.Node("Character" + slot, parent), "Idle", "Run", "Jet", "Killed"));
                animation.shadowAnimators.Add(Player.Build.Animator(Player.Build.Node("Shadow" + slot, parent), "Hided", "Idle", "Run"));
                BoxCollider trigger = Player.Build.Add<BoxCollider>(slot == 0 ? "B" : "A", parent);
                trigger.isTrigger = true;
                trigger.size = new Vector3(1f, 2f, 1f);
                PlayerTrigger playerTrigger = trigger.gameObject.AddComponent<PlayerTrigger>();
                playerTrigger.playerController = controller;
                playerTrigger.playerId = slot;
                CapsuleCollider magnet = Player.Build.Add<CapsuleCollider>("Magnet" + slot, parent);
                magnet.isTrigger = true;
                magnet.radius = 1.3f;
                magnet.gameObject.AddComponent<PlayerMagnet>();
            }
            animation.killedTargets = Player.Build.Many(2, i => Player.Build.Node("KilledTarget" + i, player.transform).transform);
            animation.brokenGlasFx = Player.Build.Many(2, i => Player.Build.Node("BrokenGlass" + i, player.transform)).ToList();
            animation.brokenGlasFx.ForEach(o => o.SetActive(false));

            Sensor(player, "Activator", 60f);
            Sensor(player, "Deactivator", -20f);
            return player;
        }

        private static void Sensor(GameObject player, string tag, float z)
        {
            BoxCollider sensor = Player.Build.Add<BoxCollider>(tag, player.transform);
            sensor.tag = tag;
            sensor.transform.localPosition = new Vector3(0f, 0f, z);
            sensor.isTrigger = true;
            sensor.size = new Vector3(30f, 30f, 1f);
        }

        // The effects the player's death and revive call by character: a puff per slot.
        public static void WireFx(FxController fx)
        {
            fx.playerPuff = Player.Build.Many(2, i => Player.Build.Add<ParticleSystem>("PlayerPuff" + i, fx.transform));
        }
    }
}
