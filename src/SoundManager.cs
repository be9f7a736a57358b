/*
 * Looks up sound components by type and plays them, and holds the mute state. Mute is
 * AudioListener.volume, which scales all audio, saved under the PlayerPrefs key audioVolume.
 * IsMuted reads the saved value, so temporary mutes and SetMasterVolume fades do not count as
 * muted. Ambient and music each track one current item, so switching fades the old one out while
 * the new one fades in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MSingleton<SoundManager> {

    public List<SfxSeqence> sfxSeqences = new List<SfxSeqence>();

    public List<SfxSingle> sfxSinleSounds = new List<SfxSingle>();
    public List<SfxRandom> sfxRandomSounds = new List<SfxRandom>();
    public List<SfxMainMusic> mainMusicClips = new List<SfxMainMusic>();
    public List<SfxAmbient> sfxAmbients = new List<SfxAmbient>();
    public SfxCoinSequence coinSequence;
    public int currentAmbientID = -1;
    public int currentMainMusicID = -1;

    private SfxAmbient _currentAmbient;
    private SfxMainMusic _currentMainMusic;


    public override void Awake()
    {
        base.Awake();


        InitSoundManager();
    }
    //--------------------------------------------------------------

    private void InitSoundManager()
    {
        // Restores the saved volume at startup; with no saved value it is 1, unmuted.
        AudioListener.volume = PlayerPrefs.GetFloat("audioVolume", 1f);
    }
    public static void OnOffSounds()
    {
        // Any volume above zero, including one left mid-fade, becomes 0, and zero becomes 1.
        AudioListener.volume = (AudioListener.volume > 0f) ? 0 : 1;

        PlayerPrefs.SetFloat("audioVolume", AudioListener.volume);
    }
    public static bool IsMuted()
    {
        // Exact comparison with 0 works because OnOffSounds only ever saves 0 or 1.
        return PlayerPrefs.GetFloat("audioVolume", 1f) == 0;
    }
    public static void MuteTemporary()
    {
        // Not saved, so IsMuted and the next launch still see the stored value.
        AudioListener.volume = 0f;

    }
    public static void UnMuteTemporary()
    {
        AudioListener.volume = PlayerPrefs.GetFloat("audioVolume", 1f);

    }
    //--------------PLAYING SOUNDS------------------------------------

    public void PlayAmbient(PribeNex.Sfx_Ambient type)
    {
        // SingleOrDefault throws if two entries share a type, so each type must appear at most
        // once in its list; an unknown type does nothing.
        SfxAmbient ambient = sfxAmbients.SingleOrDefault(o => o.type == type);

        if (ambient != null)
        {
            if (_currentAmbient != null)
            {
                // Asking for the ambient that is already current does nothing, so it is not
                // restarted or faded again.
                if (ambient.type == _currentAmbient.type)
                {
                    return;
                }
                // The old ambient fades out while the new one fades in; both run at once on their
                // own components.
                _currentAmbient.Stop();
            }
            currentAmbientID = sfxAmbients.IndexOf(ambient);
            _currentAmbient = ambient;
            _currentAmbient.Play();
        }
    }
    //--------------------------------------------------------------
    
    public void StopAmbient(PribeNex.Sfx_Ambient type)
    {
        SfxAmbient ambient = sfxAmbients.SingleOrDefault(o => o.type == type);

        if (ambient != null)
        {
            ambient.Stop();
            if (ambient == _currentAmbient)
            {
                _currentAmbient = null;
            }
        }
    }
    //--------------------------------------------------------------

    public void PlayMainMusic(PribeNex.Sfx_MainMusic type)
    {
        SfxMainMusic music = mainMusicClips.SingleOrDefault(o => o.type == type);

        if (music != null)
        {
            if(_currentMainMusic != null)
            {
                // Same rule as for ambients: the current track is not restarted, and a different
                // one crossfades.
                if(music.type == _currentMainMusic.type)
                {
                    return;
                }
                _currentMainMusic.Stop();
            }
            currentMainMusicID = mainMusicClips.IndexOf(music);
            _currentMainMusic = music;
            _currentMainMusic.Play();
        }
    }
    //--------------------------------------------------------------

    public void PlaySfxSeqence(PribeNex.Sfx_Sequence seqenceType, float resetSeqenceAfter = 0f)
    {
        // A resetSeqenceAfter of 0 or less never resets, so the sequence just cycles.
        SfxSeqence r = sfxSeqences.SingleOrDefault(o => o.seqenceType == seqenceType);

        if (r != null)
        {
            r.Play(resetSeqenceAfter);
        }
    }
    //---------------------------------------------------------------

    public void PlaySingleSfx(PribeNex.Sfx_Single type)
    {
        SfxSingle r = sfxSinleSounds.SingleOrDefault(o => o.sfxType == type);

        if (r != null)
        {
            r.Play();
        }
        else
        {
            // Unlike the ambient, music, sequence and random lookups, a missing single sound is
            // logged.
            Debug.LogError("Cant find the single sount : " + type);
        }
    }
    //---------------------------------------------------------------

    public void PauseSingleFx(PribeNex.Sfx_Single type)
    {
        SfxSingle r = sfxSinleSounds.SingleOrDefault(o => o.sfxType == type);

        if (r != null)
        {
            r.Pause();
        }
        else
        {
            Debug.LogError("Cant find the single sount : " + type);
        }
    }
    //---------------------------------------------------------------

    public void PlayRandomSfx(PribeNex.Sfx_Random type)
    {
            SfxRandom r = sfxRandomSounds.SingleOrDefault(o => o.sfxRandomType == type);
        
        if (r != null)
        {
            r.Play();
        }
        
    }
    //--------------------------------------------------------------

    public void SetMasterVolume(float target)
    {
        // Cancels an earlier fade so the new one starts from the current listener volume.
        StopCoroutine("SetMasterVolumeCorutine");
        StartCoroutine("SetMasterVolumeCorutine", target);
    }

    //--------------------------------------------------------------

    private IEnumerator SetMasterVolumeCorutine(float target)
    {
        // Fades linearly over 0.7 s of real time, so it also runs with timeScale at zero: going
        // from 1 to 0 gives 0.5 after 0.35 s. The result is not saved.
        float timeToMute = 0.7f;

        float startTime = Time.realtimeSinceStartup;
        float startValue = AudioListener.volume;

        while (Time.realtimeSinceStartup < startTime + timeToMute)
        {
            AudioListener.volume = Mathf.Lerp(startValue, target ,(Time.realtimeSinceStartup - startTime) / timeToMute);
            yield return null;
        }
        AudioListener.volume = target;
    }
}
