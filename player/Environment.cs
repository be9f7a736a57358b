// The theme scene that GameData.SCENE_TO_LOAD names, loaded additively over the game scene: the
// environment that streams beside the track (worlds Town and Village, four blocks each, one in
// view at the start and the rest aside until placed; each block's roadside trigger brings out one
// of its two cars, in the outer lanes x = -5 and 5), the menu light and the menu's character prop.
using UnityEngine;

namespace Player
{
    public static class Environment
    {
        public static void Build()
        {
            EnviroManager enviro = Player.Build.Add<EnviroManager>("EnviroManager", null);
            enviro.cameraBckColor = new Color(0.4f, 0.6f, 0.9f);
            enviro.fogColor = enviro.cameraBckColor;
            enviro.fogStart = 60f;
            enviro.fogEnd = 250f;
            enviro.ambientColor = Color.white;
            foreach (EnviroWorldType type in new[] { EnviroWorldType.Town, EnviroWorldType.Village })
            {
                EnviroWorld world = new EnviroWorld { Type = type };
                for (int i = 0; i < 4; i++)
                {
                    // Town's first block lies where the scene shows it (z 27..219, the stretch before
                    // the first placed block); the others wait aside.
                    Vector3 at = type == EnviroWorldType.Town && i == 0 ? new Vector3(0f, 0f, 27f) : new Vector3(1000f + 300f * (int)type, 0f, 300f * i);
                    world.availablePatterns.Add(Block(type + "Block" + i, enviro.transform, at));
                }
                enviro.worlds.Add(world);
            }
            Player.Build.Node("MenuLight", null, typeof(LightBeamFx));
            Player.Build.Node("MenuBuddy", null, typeof(Buddy16_AnimationEvents));
        }

        private static EnviroBlock Block(string name, Transform parent, Vector3 parked)
        {
            EnviroBlock block = Player.Build.Add<EnviroBlock>(name, parent);
            block.transform.position = parked;
            EnviroTriger roadside = Trigger(Player.Build.Node("Roadside", block.transform, typeof(EnviroTriger)), 30f, 10f, 2f).GetComponent<EnviroTriger>();
            roadside.transform.localPosition = new Vector3(0f, 0f, 96f);
            roadside.qualityProfiledObjecrs = new Renderer[] { Player.Build.Add<MeshRenderer>("Trees", block.transform) };
            roadside.interactiveObjects = new BaseInteractiveObject[] { Car("CarRight", block.transform, 5f), Car("CarLeft", block.transform, -5f) };
            return block;
        }

        private static EnviroCar Car(string name, Transform block, float x)
        {
            GameObject car = Trigger(Player.Build.Node(name, block, typeof(EnviroCar)), 2f, 3f, 4f);
            car.transform.localPosition = new Vector3(x, 0f, 96f);
            car.SetActive(false);
            return car.GetComponent<EnviroCar>();
        }

        private static GameObject Trigger(GameObject go, float x, float y, float z)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(x, y, z);
            return go;
        }
    }
}
