/*
 * Plays the single sound listed at index id in sfxs through SoundManager.
 */
using UnityEngine;

public class SfxEvent : MonoBehaviour {

	public PribeNex.Sfx_Single[] sfxs;

    public void PlaySfx(int id)
    {
        SoundManager.Instance.PlaySingleSfx(sfxs[id]);
    }

}
