/*
 * A public hook that plays the glass-tap sound effect.
 */
using UnityEngine;

public class TutorialAnimationFx : MonoBehaviour {

    public void OnTapGlass()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.TapGlass);
    }
}
