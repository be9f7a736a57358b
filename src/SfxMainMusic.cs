/*
 * Fades a music AudioSource: Play starts it and ramps the volume to targetVolume over fadeTime,
 * and Stop ramps the volume to zero, then stops the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SfxMainMusic : MonoBehaviour
{
    [Header("Info")]
    public PribeNex.Sfx_MainMusic type;
    [Header("settings")]
    public AudioSource source;
    public float targetVolume = 0.5f;
    public float fadeTime = 1.5f;

    //---------------------------------------------------------------

    public void Play()
    {
        source.Play();

        // Stopping by name cancels a running fade, so the new one starts from the volume already
        // reached.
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

        while (elepsedTime < overTime)
        {
            source.volume = Mathf.Lerp(startVolume, volumeTarget, (elepsedTime / overTime));
            elepsedTime += Time.deltaTime;
            yield return null;
        }
        source.volume = volumeTarget;

        if (volumeTarget == 0)
            source.Stop();

        // Once a fade ends, every other coroutine still running on this component is stopped as
        // well.
        StopAllCoroutines();
    }

}
