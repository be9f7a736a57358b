/*
 * Timed magnet power-up: activation widens each magnet collider's radius from 1.3 to 9 and shows
 * the effect objects, and Clear shrinks the radii back and hides them.
 */
using UnityEngine;

public class PowerupMagnet : BasePowerup
{
    public GameObject[] fx;
    public CapsuleCollider[] magnetColliders;

    public override PowerupType Type
    {
        get { return PowerupType.Magnet; }
    }

    private float _activatedSize = 9;
    private float _deactivatedSize = 1.3f;

    public override void Activate(float time)
    {
        base.Activate(time);
        foreach (CapsuleCollider cc in magnetColliders)
        {
            cc.radius = _activatedSize;
        }
        foreach (GameObject f in fx)
        {
            f.SetActive(true);
        }
    }

    public override void Deactivate()
    {
        foreach (GameObject f in fx)
        {
            f.SetActive(false);
        }
        // base.Deactivate calls Clear, which dispatches to this class's override, so the radius
        // reset happens on expiry as well as on reset.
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

    public override void Clear()
    {
        foreach (CapsuleCollider cc in magnetColliders)
        {
            cc.radius = _deactivatedSize;
        }
        foreach (GameObject f in fx)
        {
            f.SetActive(false);
        }
        base.Clear();
    }


}
