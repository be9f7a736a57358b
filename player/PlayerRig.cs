// The player object of the game scene: the controller, its four states, the rotator that turns the
// two characters around the tube, their triggers, the magnet, and the Activator and Deactivator
// colliders that wake and retire the track ahead and behind.
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class PlayerRig
    {
        public static GameObject Build()
        {
            GameObject player = Player.Build.Node("Player", null, typeof(Rigidbody), typeof(PlayerController), typeof(PlayerAnimationController),
                typeof(StateMenu), typeof(StateMovement), typeof(StateKilled), typeof(StatePaused));
            player.tag = "PlayerContainer";
            player.GetComponent<Rigidbody>().isKinematic = true;
            player.GetComponent<StateMenu>().stateID = "Menu";
            player.GetComponent<StatePaused>().stateID = "Paused";
            player.GetComponent<StateKilled>().stateID = "Killed";
            StateMovement movement = player.GetComponent<StateMovement>();
            movement.stateID = "Movement";
            movement.playerSpeedRange = new Vector2(12f, 30f);
            // Index 7 faces straight ahead; each step turns the pair a lane further round.
            movement.rotationAngles = Enumerable.Range(0, 15).Select(i => (i - 7) * 15f).ToArray();
            Transform rotator = Player.Build.Node("Rotator", player.transform).transform;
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
                parent.localPosition = new Vector3(0f, 0f, 10f);
                animation.orginalPatrents[slot] = parent;
                animation.animators.Add(Player.Build.Animator(Player.Build.Node("Character" + slot, parent), "Idle", "Run", "Jet", "Killed"));
                animation.shadowAnimators.Add(Player.Build.Animator(Player.Build.Node("Shadow" + slot, parent), "Hided", "Idle", "Run"));
                GameObject trigger = Player.Build.Node(slot == 0 ? "B" : "A", parent, typeof(BoxCollider), typeof(PlayerTrigger));
                trigger.transform.localPosition = new Vector3(slot == 0 ? 3.7f : -3.7f, 0f, 0f);
                trigger.GetComponent<BoxCollider>().isTrigger = true;
                trigger.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
                trigger.GetComponent<PlayerTrigger>().playerId = slot;
            }
            animation.killedTargets = Player.Build.Many(2, i => Player.Build.Node("KilledTarget" + i, player.transform).transform);
            animation.brokenGlasFx = Player.Build.Many(2, i => Player.Build.Node("BrokenGlass" + i, player.transform)).ToList();

            GameObject magnet = Player.Build.Node("Magnet", player.transform, typeof(SphereCollider), typeof(PlayerMagnet));
            magnet.GetComponent<SphereCollider>().isTrigger = true;
            magnet.GetComponent<SphereCollider>().radius = 1.3f;
            Sensor(player, "Activator", 60f);
            Sensor(player, "Deactivator", -20f);
            return player;
        }

        private static void Sensor(GameObject player, string tag, float z)
        {
            GameObject sensor = Player.Build.Node(tag, player.transform, typeof(BoxCollider));
            sensor.tag = tag;
            sensor.transform.localPosition = new Vector3(0f, 0f, z);
            sensor.GetComponent<BoxCollider>().isTrigger = true;
            sensor.GetComponent<BoxCollider>().size = new Vector3(30f, 30f, 1f);
        }
    }
}
