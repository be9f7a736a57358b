/*
 * Plays its AudioSources in turn on repeated calls, wrapping at the end and going back to the
 * first after a quiet spell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SfxCoinSequence : MonoBehaviour {

    public AudioSource[] sources;

    public int currentSource;
    public Coroutine currentCoroutine;
    
    public void Play( float resetSeqenceAfter)
    {
        // Restarting also restarts the reset wait: with three sources and a 1 s reset, calls 0.2 s
        // apart play sources 0, 1, 2, 0, and after 1 s idle the next call plays 0.
        if (currentCoroutine != null) { StopCoroutine(currentCoroutine); }

        currentCoroutine = StartCoroutine(ResetDelayed(resetSeqenceAfter));

    }
    IEnumerator ResetDelayed(float resetSeqenceAfter)
    {
        yield return new WaitForSeconds(0f);

        if(currentSource == sources.Length)
        {
            currentSource = 0;
        }

        sources[currentSource].Play();
        currentSource++;

        if (resetSeqenceAfter > 0)
        {
            yield return new WaitForSeconds(resetSeqenceAfter);
            currentSource = 0;
        }
        currentCoroutine = null;
    }
}
