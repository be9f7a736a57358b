/*
 * Fades one ambient AudioSource: Play starts it and ramps the volume to targetVolume, and Stop
 * ramps the volume to zero, then stops the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SfxAmbient : MonoBehaviour {

    public PribeNex.Sfx_Ambient type;
    [Header("settings")]
    public AudioSource source;
    public float targetVolume = 0.5f;
    public float fadeTime = 2f;

    //---------------------------------------------------------------

    public void Play()
    {
        source.Play();

        // Cancels a running fade so only one ramp drives the volume; the new one starts from
        // whatever volume was reached.
        StopCoroutine("ChangeVolumeOverTime");
        StartCoroutine("ChangeVolumeOverTime", targetVolume);

    }
    public void Stop()
    {
        StopCoroutine("ChangeVolumeOverTime");
        StartCoroutine("ChangeVolumeOverTime", 0f);
    }


    //---------------------------------------------------------------
    private IEnumerator ChangeVolumeOverTime(float volumeTarget)
    {
        float elepsedTime = 0f;
        float overTime = fadeTime;
        float startVolume = source.volume;

        // Linear over fadeTime seconds of scaled time: 0 to 0.5 over 2 s gives 0.25 at 1 s; a
        // fadeTime of 0 skips the loop.
        while(elepsedTime < overTime)
        {
            source.volume = Mathf.Lerp(startVolume, volumeTarget, (elepsedTime / overTime));
            elepsedTime += Time.deltaTime;
            yield return null;
        }
        source.volume = volumeTarget;

        if (volumeTarget == 0) 
            source.Stop();

    }
}
