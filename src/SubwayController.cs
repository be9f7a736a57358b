/*
 * Runs a teleport: it signals the start, fades to white, signals the middle at full white, then
 * fades back and signals the end.
 */
using UnityEngine;

public class SubwayController : MSingleton<SubwayController>
{
    public void StartTeleport()
    {
        GlobalMessenger.OnTeleportStart();
        MSingleton<FadeScreenController>.Instance.FadeInWhite(() => 
        {
            GlobalMessenger.OnTeleportMiddle();
            MSingleton<FadeScreenController>.Instance.FadeOutWhite(GlobalMessenger.OnTeleportEnd.Invoke);
        });
    }
}
