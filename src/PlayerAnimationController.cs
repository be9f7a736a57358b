/*
 * Animates two player characters, slots 0 and 1, along with their shadows, eye objects and the
 * camera, in response to global game events. Awake subscribes to run start, revive, menu reset,
 * teleport and skin-creation events; OnDestroy removes the same handlers. Newly created skins swap
 * their animators and renderers into the slot lists. While _updateLook is set, Update turns both
 * characters toward +z; coroutines ease them to their in-game spots, ramp the turn rate and fly a
 * killed character to a random crash point. The killed and jet methods are public entry points for
 * other code.
 */
using System.Collections;
using System.Collections.Generic;

using PribeNex;
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{
    /// <summary>
    /// Slot 0 and slot 1; most methods index [0] and [1] directly, so these lists need at least two
    /// entries.
    /// </summary>
    public List<Animator> animators       = new List<Animator>();
    public List<Animator> shadowAnimators = new List<Animator>();

    public Animator   cameraAnimator;

    /// <summary>
    /// Parents each slot returns to after the killed sequence reparents it, indexed by slot.
    /// </summary>
    public Transform[] orginalPatrents;
    /// <summary>
    /// Crash points; one is picked at random on death, and the same index selects the entry in
    /// brokenGlasFx.
    /// </summary>
    public Transform[] killedTargets;

    public Animator[] eyeSlots;

    /// <summary>
    /// Slerp rate for Update; it ramps from 7 to 50 when a run starts and is set back to 7 on
    /// returning to the menu.
    /// </summary>
    public  float _lookUpdateSpeed = 7;

    private bool _updateLook;

    public Animator cameraHitContainer;

    public List<GameObject> brokenGlasFx;

    public List<Animator> teleportAnimators = new List<Animator>();

    /// <summary>
    /// Renderers of slot 0 (A) and slot 1 (B), switched off and on by teleport and replaced when a
    /// skin is created.
    /// </summary>
    public List<Renderer> renderersA = new List<Renderer>();
    public List<Renderer> renderersB = new List<Renderer>();
    private void Awake()
    {
        GlobalMessenger.OnRevive += OnRevive;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        SkinReferenceHolder.onSkinCreated += OnNewSkinCreated;
        
        GlobalMessenger.OnTeleportStart += OnTeleportStart;
        GlobalMessenger.OnTeleportEnd   += OnTeleportEnd;
    }


    #region Teleport

    private void OnTeleportStart()
    {
        teleportAnimators.ForEach(o =>
        {
            o.Play("Hide", 0, 0);
        });

        // The 0.2 s delay lets "Hide" play before the renderers are actually disabled.
        Invoke(nameof(OnStartTeleportAnimationDone), 0.2f);
    }

    private void OnStartTeleportAnimationDone()
    {
        renderersA.ForEach(o => o.enabled = false);
        renderersB.ForEach(o => o.enabled = false);
        shadowAnimators.ForEach(o =>
        {
            o.Play("Hided", 0, 0);
        });
    }

    private void OnTeleportEnd()
    {
        teleportAnimators.ForEach(o =>
        {
            o.Play("Show", 0, 0);
        });
        // On arrival the renderers come back at once, while "Show" plays on the teleport
        // animators.
        renderersA.ForEach(o => o.enabled = true);
        renderersB.ForEach(o => o.enabled = true);
        
        shadowAnimators.ForEach(o =>
        {
            o.Play("Run", 0, 0);
        });
    }

    #endregion
    
    /// <summary>
    /// Puts a new skin's parts into its slot: slot 0 replaces renderersA and any other ID replaces
    /// renderersB, and slotID also indexes the animator and eye arrays, so it must be 0 or 1.
    /// </summary>
    private void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        if (skinReferences.slotID == 0)
        {
            // Clear empties the list object currently held before the field is pointed at the
            // skin's own list.
            renderersA.Clear();
            renderersA = skinReferences.skinRenderers;
        }
        else
        {
            renderersB.Clear();
            renderersB = skinReferences.skinRenderers;
        }
        animators[skinReferences.slotID]       = skinReferences.skinAnimator;
        shadowAnimators[skinReferences.slotID] = skinReferences.shadowAnimator;
        eyeSlots[skinReferences.slotID]        = skinReferences.eyeAnimator;
    }

    private void Update()
    {
        if (!_updateLook) return;

        var            tA     = animators[0].transform;
        var            tB     = animators[1].transform;
        // Looking along world forward is the identity rotation; at 60 fps and speed 7 each frame
        // covers about 12% of the remaining angle.
        var lookRotation = Quaternion.LookRotation(Vector3.forward);
        tA.rotation = Quaternion.Slerp(tA.rotation, lookRotation, _lookUpdateSpeed * Time.deltaTime);
        tB.rotation = Quaternion.Slerp(tB.rotation, lookRotation, _lookUpdateSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Eases both characters from their menu spots to local zero over t seconds, then snaps exactly
    /// to zero because the last frame's fraction stays below 1.
    /// </summary>
    IEnumerator LerpToInGamePositionOverTime(float t)
    {
        var tA     = animators[0].transform;
        var tB     = animators[1].transform;
        float elapsedTime = 0;
        var startingPosA = tA.localPosition;
        var startingPosB = tB.localPosition;

        while (elapsedTime < t)
        {
            tA.localPosition =  Vector3.Lerp(startingPosA, Vector3.zero, (elapsedTime / t));
            tB.localPosition =  Vector3.Lerp(startingPosB, Vector3.zero, (elapsedTime / t));
            elapsedTime      += Time.deltaTime;
            yield return null;
        }

        tA.localPosition = Vector3.zero;
        tB.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Raises the turn rate linearly from its current value to 50 over 3 seconds, so the characters
    /// settle into facing forward faster and faster.
    /// </summary>
    IEnumerator LerpRotationSpeed()
    {
        float t        = 3f;
        float elapsedTime = 0;
        float start       = _lookUpdateSpeed;
        float end         = 50;
        while (elapsedTime < t)
        {
            _lookUpdateSpeed = Mathf.Lerp(start, end, elapsedTime / t);
            elapsedTime      += Time.deltaTime;
            yield return null;
        }

        _lookUpdateSpeed = end;
    }

    /// <summary>
    /// id is the killed slot. The other slot switches to idle and turns to face world -z, and the
    /// camera plays its killed trigger.
    /// </summary>
    public void OnPlayerKilled(int id)
    {
        foreach(var slot in eyeSlots)
        {
            if (slot != null) slot.gameObject.SetActive(true);
        }

        cameraAnimator.SetTrigger("OnKilled");
        // Steps the killed character back 2 units along world z before it is reparented to a crash
        // point.
        animators[id].transform.position -= Vector3.forward * 2;
        animators[id].SetTrigger("Killed");
        
        // With two slots, the other character is simply the index that is not id.
        int idToForget = id == 0 ? 1 : 0;
        animators[idToForget].SetTrigger("Idle");
        animators[idToForget].transform.LookAt(animators[idToForget].transform.position + Vector3.back);
        
        shadowAnimators[id].Play("Hided", 0, 0);
        shadowAnimators[idToForget].Play("Idle", 0, 0);
        // Started by name with the killed transform; look tracking is switched off so Update does
        // not rotate it during the flight.
        StartCoroutine("LerpToKolledPoint", animators[id].transform);
        _updateLook = false;
    }

    /// <summary>
    /// Reparents the character to a random crash point and eases it onto that point over 0.75 s.
    /// Each frame lerps from the current value, so it closes a growing share of the remaining gap,
    /// then snaps to zero.
    /// </summary>
    IEnumerator LerpToKolledPoint(Transform player)
    {
        float t               = 0.75f;
        float elapsedTime     = 0;
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0.45f);

        // The integer Random.Range excludes the upper bound, giving indices 0 to Length - 1.
        var id = Random.Range(0, killedTargets.Length);
        player.parent = killedTargets[id];
        // The glass effect uses the same index as the crash point, so brokenGlasFx must have at
        // least as many entries as killedTargets.
        StartCoroutine("EnableBrokenGlasS", id);
        while (elapsedTime < t)
        {
            player.localPosition    = Vector3.Lerp(player.localPosition,    Vector3.zero, (elapsedTime / t));
            player.localEulerAngles = Vector3.Lerp(player.localEulerAngles, Vector3.zero, (elapsedTime / t));
            elapsedTime             += Time.deltaTime;
            yield return null;
        }

        player.localPosition    = Vector3.zero;
        player.localEulerAngles = Vector3.zero;
        cameraHitContainer.Play("Hide", 0, 0);
    }

    public IEnumerator EnableBrokenGlasS(int id)
    {
        // The 0.4 s wait lines the glass crack, haptic and sound up with the character partway
        // into its 0.75 s flight.
        yield return new WaitForSeconds(0.4f);
        
        HapticManager.Impact(ImpactFeedback.Medium);
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.HitGlass);
        brokenGlasFx[id].SetActive(true);
    }

    public void PlayJetAnimation()
    {
        cameraAnimator.SetTrigger("Jet");
        // Jet plays on both characters from the start and hides both shadows.
        animators.ForEach(o => o.Play("Jet", 0, 0));
        shadowAnimators.ForEach(o => o.Play("Hided", 0, 0));
    }

    public void StopJetAnimation()
    {
        cameraAnimator.SetTrigger("InGame");
        animators.ForEach(o =>
        {
            // A 0.02 s cross-fade returns to the run state without a visible jump.
            o.CrossFade("Run", 0.02f);
        });
        shadowAnimators.ForEach(o => o.Play("Run", 0, 0));
    }

    /// <summary>
    /// Puts everything back into the menu state: eyes shown, glass hidden, shadows idle, camera
    /// triggers cleared, then characters reparented and posed.
    /// </summary>
    private void OnResetAndLoadMainScreen()
    {
        foreach(var slot in eyeSlots)
        {
            if (slot != null) slot.gameObject.SetActive(true);
        }
        
        brokenGlasFx.ForEach(o => o.SetActive(false));
        shadowAnimators.ForEach(o => o.Play("Idle", 0, 0));
        
        // These coroutines were started by their string names, which is what lets StopCoroutine by
        // name halt them.
        StopCoroutine("LerpToInGamePositionOverTime");
        StopCoroutine("LerpRotationSpeed");
        _lookUpdateSpeed = 7;
        _updateLook      = false;
        
        // Clearing pending triggers stops a queued InGame, Jet or OnKilled transition from pulling
        // the camera out of "Menu".
        cameraAnimator.ResetTrigger("InGame");
        cameraAnimator.ResetTrigger("Jet");
        cameraAnimator.ResetTrigger("OnKilled");
        cameraAnimator.Play("Menu", 0, 0);
        cameraHitContainer.Play("Idle", 0, 0);
        
        SetStartPositions();
    }

    /// <summary>
    /// Menu pose: slot 0 at x = 3.7 turned 165° and slot 1 at x = -3.7 turned 195°, mirror images
    /// facing roughly toward -z. A random idle start time keeps the two from animating in step.
    /// </summary>
    public void SetStartPositions()
    {
        var tA     = animators[0].transform;
        var tB     = animators[1].transform;
        tA.parent = orginalPatrents[0];
        tB.parent = orginalPatrents[1];

        tA.localPosition = new Vector3(3.7f, 0, 0);
        tB.localPosition = new Vector3(-3.7f, 0, 0);
        
        tA.localEulerAngles = new Vector3(0, 165, 0);
        tB.localEulerAngles = new Vector3(0, 195, 0);

        animators[0].Play("Idle", 0, Random.Range(0f, 0.99f));
        animators[1].Play("Idle", 0, Random.Range(0f, 0.99f));
    }

    /// <summary>
    /// Starts a run: eyes hidden, shadows and characters running, look tracking on with its rate
    /// ramping up, camera in game, and both characters easing to local zero over 1 second.
    /// </summary>
    private void OnStartRun()
    {
        foreach(var slot in eyeSlots)
        {
            if (slot != null) slot.gameObject.SetActive(false);
        }
        shadowAnimators.ForEach(o => o.Play("Run", 0, 0));
        StartCoroutine("LerpRotationSpeed");
        _updateLook = true;
        animators.ForEach(o =>
        {
            o.CrossFade("Run", 0.01f);
        });
        cameraAnimator.SetTrigger("InGame");
        StartCoroutine("LerpToInGamePositionOverTime", 1);
    }

    /// <summary>
    /// Revive returns the characters to their slot parents and places them at local zero at once,
    /// with no easing; rotation is left to Update, since look tracking is switched back on.
    /// </summary>
    private void OnRevive()
    {
        foreach(var slot in eyeSlots)
        {
            if (slot != null) slot.gameObject.SetActive(false);
        }
        
        brokenGlasFx.ForEach(o => o.SetActive(false));
        shadowAnimators.ForEach(o => o.Play("Run", 0, 0));
        cameraHitContainer.Play("Idle", 0, 0);

        var tA     = animators[0].transform;
        var tB     = animators[1].transform;
        tA.parent = orginalPatrents[0];
        tB.parent = orginalPatrents[1];
        
        animators.ForEach(o =>
        {
            o.Play("Run", 0, 0);
            o.transform.localPosition = Vector3.zero;
        });

        cameraAnimator.SetTrigger("InGame");
        _updateLook = true;
    }

    /// <summary>
    /// Unsubscribes every handler added in Awake so the static events keep no reference to a
    /// destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        GlobalMessenger.OnRevive -= OnRevive;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        SkinReferenceHolder.onSkinCreated -= OnNewSkinCreated;
        GlobalMessenger.OnTeleportStart -= OnTeleportStart;
        GlobalMessenger.OnTeleportEnd -= OnTeleportEnd;
    }
}
