/*
 * Reloads the game when the app comes back from the background after a pause longer than the
 * configured number of minutes; the pause time is stored on pause and compared on resume.
 */
using System;
using UnityEngine;

public class MinimalizeTrigger : MonoBehaviour
{
    private bool _isPaused;
    private DateTime _pauseTime;

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _isPaused = true;
            _pauseTime = DateTime.Now;
        }
        else
        {
            if (_isPaused)
            {
                _isPaused = false;

                if ((DateTime.Now - _pauseTime).TotalMinutes > ConstData.MINIMALIZE_TRIGGER_RESTART_TIME)
                {
                    MSingleton<Fasade>.Instance.gamePlayManager.ReloadGame();
                }
            }
        }
    }
}
