// The track: the Resources folders of blocks that InteractiveManager loads and the placeholder
// prefabs it fills them with.
using UnityEngine;

namespace Player
{
    public static class Track
    {
        public static void RegisterResources()
        {
            InRun.RegisterResources();
        }

        public static void Wire(InteractiveManager interactive)
        {
            InRun.WireTrack(interactive);
        }
    }
}
