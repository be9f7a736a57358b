/*
 * Counts down, in real time, to the next daily bonus. While counting it reports the time left
 * once a second; at zero it sets hasDailyBonusToClaim and raises onDailyBonusReady. A time of
 * zero or less means the bonus is already there, so nothing is counted or raised.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusCounter : MSingleton<DailyBonusCounter>
{
    public bool hasDailyBonusToClaim;
    public Action<TimeSpan> onDailyBonusTimeUpdated;
    public Action onDailyBonusReady;

    private float _bonusReadyTime;
    private Coroutine _countDown;

    public void UpdateDailyBonusCounter(TimeSpan timeToNextBonus)
    {
        if (_countDown != null)
        {
            StopCoroutine(_countDown);
            _countDown = null;
        }

        if (timeToNextBonus <= TimeSpan.Zero)
        {
            hasDailyBonusToClaim = true;
            return;
        }

        hasDailyBonusToClaim = false;
        _bonusReadyTime = Time.realtimeSinceStartup + (float)timeToNextBonus.TotalSeconds;
        _countDown = StartCoroutine(CountDown());
    }

    private IEnumerator CountDown()
    {
        float secondsLeft = _bonusReadyTime - Time.realtimeSinceStartup;

        while (secondsLeft > 0f)
        {
            if (onDailyBonusTimeUpdated != null)
            {
                onDailyBonusTimeUpdated(TimeSpan.FromSeconds(Mathf.Ceil(secondsLeft)));
            }

            yield return new WaitForSecondsRealtime(Mathf.Min(1f, secondsLeft));
            secondsLeft = _bonusReadyTime - Time.realtimeSinceStartup;
        }

        _countDown = null;
        hasDailyBonusToClaim = true;

        if (onDailyBonusTimeUpdated != null)
        {
            onDailyBonusTimeUpdated(TimeSpan.Zero);
        }

        if (onDailyBonusReady != null)
        {
            onDailyBonusReady();
        }
    }
}
