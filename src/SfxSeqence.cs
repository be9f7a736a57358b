/*
 * Plays seqenceClips in order on one AudioSource, one clip per call after delay seconds. It wraps
 * at the end and returns to the first clip after resetSeqenceAfter seconds without a call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SfxSeqence : MonoBehaviour
{
    public PribeNex.Sfx_Sequence seqenceType;

    [Header("Settings")]
    public AudioSource audioSource;
    public float volumeOveride = 1f;
    public AudioClip[] seqenceClips;
    public int currentClip;
    public Coroutine currentCoroutine;
    public float minPith;
    public float maxPith;
    public float delay;
    
    //---------------------------------------------------------------

    public void Play(float resetSeqenceAfter)
    {
        // Pitch and volume change at once, even though the clip only starts after delay.
        this.audioSource.pitch = Random.Range(minPith, maxPith);
        this.audioSource.volume = volumeOveride;

        // Stopping the pending coroutine means a call made during the delay drops the earlier clip
        // and restarts the reset wait.
        if (currentCoroutine != null)
        { StopCoroutine(currentCoroutine); }

        currentCoroutine = StartCoroutine(ResetDelayed(resetSeqenceAfter));

    }
    IEnumerator ResetDelayed(float resetSeqenceAfter)
    {
        yield return new WaitForSeconds(delay);

        if (currentClip == seqenceClips.Length)
        {
            currentClip = 0;
        }
        audioSource.clip = seqenceClips[currentClip];
        audioSource.Play();
        currentClip++;

        if (resetSeqenceAfter > 0)
        {
            yield return new WaitForSeconds(resetSeqenceAfter);
            currentClip = 0;
        }
        currentCoroutine = null;
    }

}
