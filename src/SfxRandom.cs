/*
 * Plays a random clip from clips with a random pitch and a fixed volume.
 */
using UnityEngine;

public class SfxRandom : MonoBehaviour
{

    public PribeNex.Sfx_Random sfxRandomType;
    [Header("Settings")]
    public AudioSource audioSource;
    public float volumeOveride = 1f;
    public AudioClip[] clips;
    public float minPith;
    public float maxPith;

    //---------------------------------------------------------------

    public void Play()
    {
        this.audioSource.pitch = Random.Range(minPith, maxPith);
        this.audioSource.volume = volumeOveride;

        // The int Random.Range excludes its upper bound, so the index runs from 0 to Length - 1;
        // clips must not be empty.
        audioSource.clip = clips[Random.Range (0, clips.Length) ];
        audioSource.Play();
    }


    //---------------------------------------------------------------
}
