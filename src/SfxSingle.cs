/*
 * Plays the AudioSource on the same object with a random pitch, either at once or after delay
 * seconds of real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SfxSingle : MonoBehaviour
{

    public PribeNex.Sfx_Single sfxType;

    private AudioSource _audioSource;
    public float minPith;
    public float maxPith;
    public float delay;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();	
    }

    //---------------------------------------------------------------

    public void Play()
    {
        if (_audioSource == null)
        {
            return;
        }
        _audioSource.pitch = UnityEngine.Random.Range(minPith, maxPith);
        // Each delayed call starts its own coroutine, so several calls within the delay each play
        // once; Pause does not cancel them.
        if (delay > 0)
        {
            StartCoroutine("PlayDelayed");
        }
        else
        {
            _audioSource.Play();
        }

        
    }
    public void Pause()
    {
        _audioSource.Pause();
    }
    //---------------------------------------------------------------

    private IEnumerator PlayDelayed()
    {
        // Real time keeps the delay running while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(delay);
        _audioSource.Play();
    }
}
