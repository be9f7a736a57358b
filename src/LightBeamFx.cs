/*
 * Plays a random light sound on each flicker callback, only while isActivated is set.
 */
using UnityEngine;

public class LightBeamFx : MSingleton<LightBeamFx> {

	public bool isActivated;

	public void OnLightFlickered(){
		if(isActivated){
			MSingleton<SoundManager>.Instance.PlayRandomSfx(PribeNex.Sfx_Random.Light);
		}
	}

}
