/*
 * Drives the run's visual and audio effects: weather, lightning, pickup particles, screen bloom,
 * wind, footsteps, a lane indicator and camera shake. Awake subscribes to the global main-screen,
 * run-start, death and revive events, and OnDestroy unsubscribes from them; each handler switches
 * sounds and effects. Repeating effects are scheduled with Invoke by method name and cancelled by
 * that name before rescheduling, so only one call of each stays pending.
 */
using UnityEngine;
using System.Collections.Generic;
using PribeNex;
using System.Collections;

[System.Serializable]
public class LightBoltData
{
	public Animator anim;
	public SpriteRenderer ren;
}
public class FxController : MonoBehaviour, IProgressionObject
{
	public LightBoltData[] bolts;
	public Sprite[] lightboltSprites;
	/// <summary>
	/// Next bolt to use; bolts are reused in turn.
	/// </summary>
	private int _currentBoltIndex = 0;

	private bool _isRaining;

	public ParticleSystem rainParticles;

	public ParticleSystem uiKomfetti;

	public Animator bottomGradientAnimtor;

	public List<ParticleSystem> portalFx = new List<ParticleSystem>();

	public List<GameObject> footParticles = new List<GameObject>();

	private CameraShake _cameraShake;

	public ParticleSystem coinFxA;

	public ParticleSystem collectPowerupFx;

	public ParticleSystem collectMysteryBoxFx;

	public ParticleSystem collectLetterFx;

	public Animator screenBloom;

	public Animator worldCurveAnimation;

	public ParticleSystem[] playerPuff;

	public ParticleSystem windFx;

	public ParticleSystem onGameStarted;

	public Animator lineHelper;

	public void SetWeather(bool rain)
	{
		// EmissionModule writes through to the particle system, so enabling this copy switches
		// rain emission.
		var emission = rainParticles.emission;
		if(rain){
			// Fires a bolt at once; PlayLightingBolt then reschedules itself until rain is
			// switched off.
			PlayLightingBolt();
			MSingleton<SoundManager>.Instance.PlayAmbient(Sfx_Ambient.Rain);
			emission.enabled = true;
			_isRaining = true;
		}else{
			MSingleton<SoundManager>.Instance.StopAmbient(Sfx_Ambient.Rain);
			CancelInvoke("PlayLightingBolt");
			emission.enabled = false;
			_isRaining = false;
		}
	}

	/// <summary>
	/// Flips between rain and dry and reschedules itself after RemoteData.CHANGE_WEATHER_TIME
	/// seconds.
	/// </summary>
	private void WeatherLoop(){
		SetWeather(!_isRaining);
		CancelInvoke("WeatherLoop");
		Invoke("WeatherLoop", RemoteData.CHANGE_WEATHER_TIME);
	}

	public void PlayLightingBolt(){
		MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.Lighting);
		// Wraps to the first bolt after the last; with three bolts the indices run 0, 1, 2, 0.
		if(_currentBoltIndex == bolts.Length){
			_currentBoltIndex = 0;
		}
		bolts[_currentBoltIndex].ren.sprite = lightboltSprites[Random.Range(0, lightboltSprites.Length)];
		bolts[_currentBoltIndex].anim.Play("Play",0,0f);
		_currentBoltIndex ++;
		CancelInvoke("PlayLightingBolt");
		// Integer Random.Range excludes the upper bound, so the next bolt comes after 5 to 11
		// whole seconds.
		Invoke("PlayLightingBolt", Random.Range(5,12));
	}

	public void PlayUiComfetti(){
		uiKomfetti.Play(true);
		MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.Aplause);
	}

	public void UpdateWorldAnimator(bool paused){
		worldCurveAnimation.speed = paused ? 0 : 1;
	}

	public void PlayPortalFx(){
		// Stopping all portal systems first makes a replay restart from the beginning even if a
		// burst is still playing.
		portalFx.ForEach(o=>o.Stop(true));
		portalFx.ForEach(o=>o.Play(true));
	}

	public void SetFootStepsFxVisibility(bool visible){
		footParticles.ForEach(o=>o.SetActive(visible));
	}

	void Awake () {
		GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
		GlobalMessenger.OnStartRun += OnStartRun;
		GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
		GlobalMessenger.OnRevive += OnRevive;
		// ShakeCamera relies on the main camera carrying a CameraShake component.
		_cameraShake = Camera.main.GetComponent<CameraShake>();
	}

	public void ShakeCamera(ShakeType type, float delay = 0f)
	{
		// A zero delay shakes this frame; otherwise a coroutine waits that many scaled seconds
		// first.
		if (delay == 0)
			_cameraShake.Shake(type);
		else
			StartCoroutine(ShakeDelayed(type, delay));
	}

	IEnumerator ShakeDelayed(ShakeType type, float delay)
	{
		yield return new WaitForSeconds(delay);
		_cameraShake.Shake(type);
	}

	public void CreateOnDestroyFx(Vector3 position){
		MSingleton<Puller>.Instance.GetObject(FxType.OnDestroy, position, Quaternion.identity);
	}

	public void CreateCoinFx(Vector3 position){
		// The one shared coin system is moved and replayed, so a new pickup relocates any burst
		// still playing.
		coinFxA.transform.position = position;
		coinFxA.Play(true);
	}

	public void CreateCollectPowerupFx(Vector3 position){
		CreateScreenBloomFx(ScreenBloomType.Quick);
		collectPowerupFx.transform.position = position;
		collectPowerupFx.Play(true);
	}

	public void SetLineHelperPosition(int pos){
		lineHelper.SetInteger("position", pos);
	}

	public void SetLineHelperVisilility(bool isVisible){
		lineHelper.gameObject.SetActive(isVisible);
	}

	public void CreateCollectMysteryBoxFx(Vector3 position){
		CreateScreenBloomFx(ScreenBloomType.Quick);
		collectMysteryBoxFx.transform.position = position;
		collectMysteryBoxFx.Play(true);
	}

	public void CreateCollectLetterFx(Vector3 position){
		CreateScreenBloomFx(ScreenBloomType.Quick);
		collectLetterFx.transform.position = position;
		collectLetterFx.Play(true);
	}

	public void CreateScreenBloomFx(ScreenBloomType type){
		screenBloom.Play(type.ToString(), 0, 0f);
	}

	public void CreatePlayerPuffFx(int playerID){
		// playerID indexes playerPuff directly, so it must be below the array length.
		playerPuff[playerID].Emit(10);
	}
	public void ApplyProgression(float currentProgression)
	{
	}

	void OnResetAndLoadMainScreen(){
		// Cancels the weather cycle before forcing dry weather, so no pending WeatherLoop can
		// bring rain back on the menu.
		CancelInvoke("WeatherLoop");
		SetWeather(false);
		MSingleton<SoundManager>.Instance.PlayMainMusic(Sfx_MainMusic.Menu);
		bottomGradientAnimtor.Play("Menu", 0, 0f);
		SetLineHelperVisilility(false);
		SetFootStepsFxVisibility(false);
		CancelInvoke("PlayRandomCarSound");
		ParticleSystem.EmissionModule emission = windFx.emission;
		emission.enabled = false;
		
	}

	void OnStartRun(){
		MSingleton<SoundManager>.Instance.PlayAmbient(Sfx_Ambient.Town);
		// Weather is dry after the main-screen reset, so the first WeatherLoop call turns rain on.
		Invoke("WeatherLoop", RemoteData.CHANGE_WEATHER_TIME);
		MSingleton<SoundManager>.Instance.PlayMainMusic(Sfx_MainMusic.GameMusic);
		bottomGradientAnimtor.CrossFade("Game",.5f);
		SetLineHelperVisilility(true);
		CancelInvoke("PlayRandomCarSound");
		// Horns start 6 to 14 seconds into the run and repeat at the same random spacing.
		Invoke("PlayRandomCarSound", Random.Range(6,15));
		onGameStarted.Play();
		SetFootStepsFxVisibility(true);
		ParticleSystem.EmissionModule emission = windFx.emission;
		emission.enabled = true;
	}

	void OnPlayerKilled(int id){
		// Death stops town ambience, footsteps, wind and horns, while the weather loop keeps
		// running.
		MSingleton<SoundManager>.Instance.StopAmbient(Sfx_Ambient.Town);
		SetFootStepsFxVisibility(false);
		CancelInvoke("PlayRandomCarSound");
		ParticleSystem.EmissionModule emission = windFx.emission;
		emission.enabled = false;
	}

	void OnRevive(){
		MSingleton<SoundManager>.Instance.PlayAmbient(Sfx_Ambient.Town);
		SetFootStepsFxVisibility(true);
		CreateScreenBloomFx(ScreenBloomType.Long);
		ParticleSystem.EmissionModule emission = windFx.emission;
		emission.enabled = true;
		StopCoroutine("PlayRandomCarSound");
		StartCoroutine("PlayRandomCarSound");
		
	}

	private void PlayRandomCarSound(){
		MSingleton<SoundManager>.Instance.PlaySfxSeqence(Sfx_Sequence.carHorn,0f);
		Invoke("PlayRandomCarSound", Random.Range(6,15));
	}

	void OnDestroy () {
		GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
		GlobalMessenger.OnStartRun -= OnStartRun;
		GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
		GlobalMessenger.OnRevive -= OnRevive;
	}
}
