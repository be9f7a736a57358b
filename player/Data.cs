// The data the managers' scene holds for every area, in its plainest working form: icons and
// flags (each area's own data assets are wired in its file).
using UnityEngine;

namespace Player
{
    public static class Data
    {
        private static readonly string[] Icons =
        {
            "_DEFAULT", "_COIN", "_TOKEN", "_DONE", "_VDO", "_ENERGY_DRINK", "_START_BOOST", "_SCORE_BOOST", "_MAGIC_BOX",
            "_CUR_SKIN_16", "item_starter_pack", "item_double_coins"
        };

        public static void Wire(GameObject managers)
        {
            GameData data = managers.GetComponent<GameData>();
            foreach (string id in Icons)
            {
                data.icons.Add(new IconData { id = id, icon = Build.Sprite(id) });
            }
            foreach (string iso in new[] { "PL", "GB", "DE", "RU", "US" })
            {
                data.flags.Add(Build.Sprite(iso));
            }
            data.defaultProfileAvatar = new Texture2D(1, 1) { name = "defaultProfileAvatar" };
        }
    }
}
