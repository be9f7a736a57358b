// The game scene's wiring for what happens in a run (J13-J19): the powerups, boosts and shield on
// the session object, and the pickups, rockets and tutorial blocks of the track.
using System;
using UnityEngine;

namespace Player
{
    public static class InRun
    {
        public static void Wire(GameObject session)
        {
            PowerupManager powerups = session.GetComponent<PowerupManager>();
            foreach (Type type in new[] { typeof(PowerupDoubleScore), typeof(PowerupMagnet), typeof(PowerupJet), typeof(PowerupSpeedBoost), typeof(PowerupStartBoost) })
            {
                powerups.availablePowerups.Add((BasePowerup)Player.Build.Node(type.Name, session.transform).AddComponent(type));
            }
            // Lists indexed by character slot; skins replace their entries when created.
            session.GetComponentInChildren<PowerupJet>().jets.AddRange(new GameObject[2]);
            session.GetComponentInChildren<PowerupSpeedBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);
            session.GetComponentInChildren<PowerupStartBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);
        }

        public static void RegisterResources()
        {
        }

        public static void WireTrack(InteractiveManager interactive)
        {
        }
    }
}
