// The theme scene that GameData.SCENE_TO_LOAD names, loaded additively over the game scene: the
// environment that streams beside the track, the menu light and the menu's character prop.
using UnityEngine;

namespace Player
{
    public static class Environment
    {
        public static void Build()
        {
            Player.Build.Node("EnviroManager", null, typeof(EnviroManager));
            Player.Build.Node("MenuLight", null, typeof(LightBeamFx));
            Player.Build.Node("MenuBuddy", null, typeof(Buddy16_AnimationEvents));
        }
    }
}
