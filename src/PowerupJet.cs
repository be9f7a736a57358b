/*
 * Timed jet power-up. Activation starts the player's jet at an overridden speed, freezes
 * progression, shows the jet objects and raises the player pivot to height 16. On expiry the
 * Deactivate override holds back the base teardown: it stops jet spawning and lowers the pivot
 * over half a second. Only then does LateDeactivate release the player and progression and call
 * base.Deactivate, which runs this class's Clear. The icon and the manager's active entry
 * therefore remain during the descent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupJet : BasePowerup
{
    public Transform playerPivot;

    private float _gameSpeedOverrided = 33;

    public List<GameObject> jets = new List<GameObject>();

    private void Awake()
    {
        SkinReferenceHolder.onSkinCreated += OnNewSkinCreated;
    }

    private void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        // The list must already have an entry at every slotID a skin reports, since the indexer
        // does not grow the list.
        jets[skinReferences.slotID] = skinReferences.jetObject;
    }

    public override PowerupType Type
    {
        get { return PowerupType.Jet; }
    }

    public override void Activate(float time)
    {
        MSingleton<Fasade>.Instance.fxController.CreatePlayerPuffFx(0);
        MSingleton<Fasade>.Instance.fxController.CreatePlayerPuffFx(1);
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.JetLoop);
        base.Activate(time);
        MSingleton<Fasade>.Instance.playerController.ActivateJet(_gameSpeedOverrided);
        MSingleton<Fasade>.Instance.progressionManager.FreezeProgression();
        jets.ForEach(o => o.SetActive(true));
        StartCoroutine("ActivateLerp");
    }

    public override void Deactivate()
    {
        MSingleton<SoundManager>.Instance.PauseSingleFx(PribeNex.Sfx_Single.JetLoop);
        MSingleton<Fasade>.Instance.interactiveManager.StopJetSpawning();
        StartCoroutine("DeactivateLerp");
    }

    public void LateDeactivate()
    {
        MSingleton<Fasade>.Instance.progressionManager.UnfreezeProgression();
        MSingleton<Fasade>.Instance.playerController.DeactivateJet();
        base.Deactivate();
    }

    public override void Clear()
    {
        // This also halts the base countdown and any lift or descent in progress, since all of
        // them run as coroutines on this component.
        StopAllCoroutines();
        MSingleton<SoundManager>.Instance.PauseSingleFx(PribeNex.Sfx_Single.JetLoop);
        MSingleton<Fasade>.Instance.interactiveManager.ClearJetSpawning();
        MSingleton<Fasade>.Instance.progressionManager.UnfreezeProgression();
        jets.ForEach(o => o.SetActive(false));
        base.Clear();
    }

    IEnumerator ActivateLerp()
    {
        float t = 0.9f;
        float elapsedTime = 0;
        float start = playerPivot.position.y;
        float end = 16;
        while (elapsedTime < t)
        {
            // Lerps from the height at the start, e.g. at 0.45 of 0.9 seconds a pivot starting at
            // 0 sits at 8.
            playerPivot.position = new Vector3(playerPivot.position.x, Mathf.Lerp(start, end, (elapsedTime / t)), playerPivot.position.z);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop exits before the ratio reaches 1, so this final assignment snaps the pivot
        // exactly onto the target.
        playerPivot.position = new Vector3(playerPivot.position.x, end, playerPivot.position.z);
    }

    IEnumerator DeactivateLerp()
    {
        float t = 0.5f;
        float elapsedTime = 0;
        float start = playerPivot.position.y;
        float end = 0;
        while (elapsedTime < t)
        {
            playerPivot.position = new Vector3(playerPivot.position.x, Mathf.Lerp(start, end, (elapsedTime / t)), playerPivot.position.z);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        playerPivot.position = new Vector3(playerPivot.position.x, end, playerPivot.position.z);
        LateDeactivate();
    }

    private void OnDestroy()
    {
        SkinReferenceHolder.onSkinCreated -= OnNewSkinCreated;
    }
}
