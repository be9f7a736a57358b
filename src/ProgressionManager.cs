/*
 * Drives difficulty progression during a run. A one-second repeating tick raises a counter up to
 * topSesionTime and passes counter / topSesionTime to every IProgressionObject found on
 * progressionObjects. A separate one-second counter adds up TotalSessionTime while the run is
 * active. Game events pause, resume and reset both timers, and each return to the main screen
 * picks a new random progression length.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressionManager : MonoBehaviour, IProgressionObject
{
	public GameObject[] progressionObjects;
	public List<IProgressionObject> progressionObjectsToUpdate = new List<IProgressionObject>();
	public int topSesionTime = 60;
	public int overridedStartTime;
	private int _progressionTimer;
	public Vector2 coinLerpSpeedRange;
	private bool _freezeProgression;
	public int TotalSessionTime { get; private set; }

	public ProgressionManager()
	{
		TotalSessionTime = 0;
		_progressionTimer = 0;
	}

	private void Awake()
	{
		GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
		GlobalMessenger.OnStartRun += OnStartRun;
		GlobalMessenger.OnStartRun += OnStartRun;
		GlobalMessenger.OnPauseGame += OnPauseGame;
		GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
		GlobalMessenger.OnRevive += OnRevive;

		// Collects every IProgressionObject component, so one GameObject can contribute several;
		// an object with none is only logged.
		foreach (var item in progressionObjects)
		{
			var objects = item.GetComponents<IProgressionObject>();

			if (objects.Length > 0)
			{
				progressionObjectsToUpdate.AddRange(objects);
			}
			else
			{
				Debug.LogError("there are no IProgressionObject objects in " + item.name);
			}
		}
	}

	public void ResetProgression()
	{
		TotalSessionTime = 0;
		// The counter restarts at overridedStartTime, but components are given 0 until the first
		// tick.
		_progressionTimer = overridedStartTime;
		CancelInvoke("ProgressionCounter");
		UpdateComponents(0.0f);
	}

	public void PauseProgression()
	{
		CancelInvoke("ProgressionCounter");
	}

	public void PlayProgression()
	{
		// Cancelling first keeps repeated play calls from stacking several ticks per second.
		CancelInvoke("ProgressionCounter");
		InvokeRepeating("ProgressionCounter", 1f, 1f);
	}

	public void FreezeProgression()
	{
		_freezeProgression = true;
	}

	public void UnfreezeProgression()
	{
		_freezeProgression = false;
		// One tick is applied at once on unfreeze; while frozen, scheduled ticks return without
		// counting.
		ProgressionCounter();
	}

	private void ProgressionCounter()
	{
		if (_freezeProgression)
		{
			return;
		}

		// The counter stops at topSesionTime, so the ratio holds at 1 from then on; 30 of 60 gives
		// 0.5.
		if (_progressionTimer < topSesionTime)
		{
			_progressionTimer += 1;
		}

		var precent = (float)_progressionTimer / topSesionTime;
		UpdateComponents(precent);
	}

	private void UpdateComponents(float precent)
	{
		foreach (var obj in progressionObjectsToUpdate)
		{
			obj.ApplyProgression(precent);
		}
	}

	public void ApplyProgression(float currentProgression)
	{
		var speedRange = coinLerpSpeedRange.y - coinLerpSpeedRange.x;
		// Linear interpolation: with range (2, 6), progression 0.5 gives 4.
		Coin._currentLerpSpeed = coinLerpSpeedRange.x + (currentProgression * speedRange);
	}

	private void SetGameTimer(bool active)
	{
		if (active)
		{
			CancelInvoke("GamePlayTimeCounter");
			// A zero delay counts the first second immediately, unlike the progression tick, which
			// waits one second.
			InvokeRepeating("GamePlayTimeCounter", 0f, 1f);
		}
		else
		{
			CancelInvoke("GamePlayTimeCounter");
		}
	}

	private void GamePlayTimeCounter()
	{
		TotalSessionTime += 1;
	}

	private void OnResetAndLoadMainScreen()
	{
		// Unity's integer Random.Range excludes the max.
		topSesionTime = Random.Range(RemoteData.PROGRESSION_TIME_MIN, RemoteData.PROGRESSION_TIME_MAX);
		_freezeProgression = false;
		SetGameTimer(false);
		ResetProgression();
	}

	private void OnStartRun()
	{
		PlayProgression();
		SetGameTimer(true);
	}

	private void OnPauseGame(bool isPaused)
	{
		if (isPaused)
		{
			PauseProgression();
			SetGameTimer(false);
		}
		else
		{
			PlayProgression();
			SetGameTimer(true);
		}
	}

	private void OnPlayerKilled(int playerID)
	{
		PauseProgression();
		SetGameTimer(false);
	}

	private void OnRevive()
	{
		PlayProgression();
		SetGameTimer(true);
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
		GlobalMessenger.OnStartRun -= OnStartRun;
		GlobalMessenger.OnStartRun -= OnStartRun;
		GlobalMessenger.OnPauseGame -= OnPauseGame;
		GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
		GlobalMessenger.OnRevive -= OnRevive;
	}
}
