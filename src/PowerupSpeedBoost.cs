/*
 * Timed speed power-up. Activation starts the wind loop, sets the player's boost speed to 80 and
 * freezes progression. It also sets the coin lerp speed to 20, shows the effect objects and hides
 * every renderer of each registered skin. Deactivate plays two player puffs and undoes these
 * steps; base.Deactivate then runs the Clear override, which repeats the undo without the puffs.
 * Clear on its own is what a reset uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupSpeedBoost : BasePowerup
{
    /// <summary>
    /// Indexed by skin slotID; entries stay null until a skin in that slot is created, and null
    /// entries are skipped.
    /// </summary>
    public List<SkinReferenceHolder> playerReferences = new List<SkinReferenceHolder>();

    public GameObject[] fx;

    private float _gameSpeedOverrided = 80;

    private void Awake()
    {
        SkinReferenceHolder.onSkinCreated += OnNewSkinCreated;
    }

    private void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        // Replaces the holder for that slot, so a later skin in the same slot takes over; the slot
        // must already exist in the list.
        playerReferences[skinReferences.slotID] = skinReferences;
    }

    public override PowerupType Type => PowerupType.SpeedBoost;

    public override void Activate(float time)
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.WindLoop);
        base.Activate(time);
        MSingleton<Fasade>.Instance.playerController.ActivateSpeedBoost(_gameSpeedOverrided);
        MSingleton<Fasade>.Instance.progressionManager.FreezeProgression();
        // A static field on Coin, so the value holds for all code that reads it, not just this
        // power-up.
        Coin._currentLerpSpeed = 20;
        foreach (GameObject f in fx)
        {
            f.SetActive(true);
        }
        foreach (SkinReferenceHolder obj in playerReferences)
        {
            if (obj != null)
            {
                foreach (Renderer rend in obj.skinRenderers)
                {
                    rend.enabled = false;
                }
            }
        }
    }

    public override void Deactivate()
    {
        MSingleton<SoundManager>.Instance.PauseSingleFx(PribeNex.Sfx_Single.WindLoop);
        MSingleton<Fasade>.Instance.fxController.CreatePlayerPuffFx(0);
        MSingleton<Fasade>.Instance.fxController.CreatePlayerPuffFx(1);
        MSingleton<Fasade>.Instance.playerController.DeactivateSpeedBoost();
        MSingleton<Fasade>.Instance.progressionManager.UnfreezeProgression();
        foreach (GameObject f in fx)
        {
            f.SetActive(false);
        }
        foreach (SkinReferenceHolder obj in playerReferences)
        {
            if (obj != null)
            {
                foreach (Renderer rend in obj.skinRenderers)
                {
                    rend.enabled = true;
                }
            }
        }
        // Reached after the undo above, so the Clear override runs the same restoration a second
        // time.
        base.Deactivate();
    }

    public override void Clear()
    {
        MSingleton<SoundManager>.Instance.PauseSingleFx(PribeNex.Sfx_Single.WindLoop);
        MSingleton<Fasade>.Instance.playerController.DeactivateSpeedBoost();
        MSingleton<Fasade>.Instance.progressionManager.UnfreezeProgression();
        foreach (GameObject f in fx)
        {
            f.SetActive(false);
        }
        foreach (SkinReferenceHolder obj in playerReferences)
        {
            if (obj != null)
            {
                foreach (Renderer rend in obj.skinRenderers)
                {
                    rend.enabled = true;
                }
            }
        }
        base.Clear();
    }

    private void OnDestroy()
    {
        SkinReferenceHolder.onSkinCreated -= OnNewSkinCreated;
    }
}
