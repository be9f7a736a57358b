/*
 * Timed power-up that turns the session's double-score flag on when activated and off in Clear.
 */
using UnityEngine;

public class PowerupDoubleScore : BasePowerup
{
    public override PowerupType Type => PowerupType.DoubleScore;

    public override void Activate(float time)
    {
        base.Activate(time);
        MSingleton<Fasade>.Instance.sesionStats.ActivateDoubleScore(true);
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void Pause()
    {
        base.Pause();
    }

    public override void Resume()
    {
        base.Resume();
    }

    /// <summary>
    /// Also reached through base.Deactivate on expiry, so the flag turns off both when time runs
    /// out and on reset.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        MSingleton<Fasade>.Instance.sesionStats.ActivateDoubleScore(false);
    }
}
