/*
 * A lane obstacle whose missile flies toward the player once an "Activator" trigger reaches it.
 * Activate does nothing while a Jet, StartBoost or SpeedBoost powerup is running. Otherwise it
 * subscribes to powerup and player-killed events and parks the hidden missile at local z = 100.
 * Entering the activator announces the lane and shows the missile. Update then slides the missile
 * toward world -z and lifts its inner object along the curve. Deactivate unsubscribes, hides the
 * missile and announces lane release, but only after the rocket has fired.
 */
using System.Collections.Generic;

using PribeNex;
using UnityEngine;

public class Obstacle_Rocket : Obstacle
{
    public AnimationCurve curve;
    private bool           _isActivated;
    public  static float   Speed = 2f;

    public ObstacleRocketMissle missleInteractive;
    public Transform            missle;
    public Transform            missleLocalObject;

    /// <summary>
    /// Starting point of the missile in local space; Update divides the missile's current local z
    /// by this 100 to get flight progress.
    /// </summary>
    private Vector3 _localBasePosition = new Vector3(0, 0, 100);

    /// <summary>
    /// Lane of this rocket, looked up in Awake by exact match of the parent's x among the five lane
    /// positions; for example x = 2.5 gives index 3.
    /// </summary>
    private int? laneIndex;

    public override InteractiveObjectType Type { get => InteractiveObjectType.Obstacle; protected
        set {} }

    private void Awake()
    {
        // Needs a parent transform, and relies on exact float equality with the table in the
        // static constructor.
        laneIndex = _positionIndexer.IndexOf(transform.parent.localPosition.x);
    }

    public override void Activate()
    {
        var powerupManager = Fasade.Instance.powerupManager;
        // The early return skips subscriptions and base activation entirely, so a rocket spawned
        // during a movement powerup never arms.
        if (powerupManager.isPowerupActivated(PowerupType.Jet) || powerupManager.isPowerupActivated(PowerupType.StartBoost) || powerupManager.isPowerupActivated(PowerupType.SpeedBoost)) return;

        GlobalMessenger.OnPowerupActivated += OnPowerupActivated;
        base.Activate();
        missle.gameObject.SetActive(false);
        GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
        // Resetting position and flag lets a pooled rocket restart from z = 100 and wait for the
        // activator again.
        missle.localPosition = _localBasePosition;
        _isActivated         = false;
    }

    /// <summary>
    /// Only the three movement powerups blow up an armed rocket; every other type is ignored.
    /// </summary>
    private void OnPowerupActivated(PowerupType type)
    {
        switch(type)
        {
            case PowerupType.Jet:
            case PowerupType.SpeedBoost:
            case PowerupType.StartBoost:

                Destroy();
                break;
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        missle.gameObject.SetActive(false);
        GlobalMessenger.OnPowerupActivated -= OnPowerupActivated;
        GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;

        // Release is reported only for a rocket that went through the activator, pairing it with
        // the earlier OnRocketActivated.
        if (laneIndex != null && _isActivated)
        {
            GlobalMessenger.OnRocketDeactivated.Invoke(laneIndex.Value);
        }

        // Clearing the flag means a second Deactivate (for example Destroy followed by the
        // Deactivator trigger) reports nothing more.
        _isActivated = false;
    }

    /// <summary>
    /// If the missile's main points back here, its Destroy already ends in Deactivate; the
    /// following call finds the flag cleared and sends no second lane report.
    /// </summary>
    private void OnPlayerKilled(int id)
    {
        missleInteractive.Destroy();
        Deactivate();
    }

    void Update()
    {
        if (!_isActivated) return;

        // The target is one unit ahead, so each frame moves Speed × deltaTime units, capped at one
        // unit.
        missle.position = Vector3.MoveTowards(missle.position, missle.position + Vector3.back, Speed * Time.deltaTime);
        if (missle.localPosition.z > 0)
        {
            // Example: local z 75 → 0.75 → height read at curve time 0.25, so the curve runs from
            // launch at 0 to arrival at 1. Once z passes 0 the height stays at its last value.
            var zPosPercentage = missle.localPosition.z / _localBasePosition.z;
            var heightVal      = curve.Evaluate(1 - zPosPercentage);

            missleLocalObject.transform.localPosition = new Vector3(0, heightVal, 0);
        }
    }
    
    public override void Consume() {}

    public override void Destroy()
    {
        Fasade.Instance.fxController.CreateOnDestroyFx(onDestroyFxSlot.position);
        Deactivate();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Tags select between arming and clearing; any other collider is ignored.
        if (other.tag == "Activator")
        {
            if (laneIndex != null)
                GlobalMessenger.OnRocketActivated.Invoke(laneIndex.Value);

            missle.gameObject.SetActive(true);
            _isActivated = true;
        }
        else if (other.tag == "Deactivator")
        {
            Deactivate();
        }
    }

    static Obstacle_Rocket()
    {
        // Five lane x positions 2.5 units apart; the list index is the lane number passed in
        // rocket events.
        _positionIndexer = new List<float>() {-5, -2.5f, 0, 2.5f, 5};
    }

    private static List<float> _positionIndexer;
}
