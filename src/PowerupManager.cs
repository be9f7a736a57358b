/*
 * Owns the power-up components, and Awake hands each one this manager. ActivatePowerup finds a
 * component by type, picks its duration from an upgrade-level table and tracks it as active; each
 * power-up calls OnDeactivated when it ends. Upgrade levels are read from the inventory when a run
 * starts, so they stay fixed for that run. Player death pauses and revival resumes all active
 * timers. Returning to the main screen clears them, reports the pickup count as an achievement and
 * clears the shield.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerupManager : MonoBehaviour
{
    public List<BasePowerup> availablePowerups = new List<BasePowerup>();
    [SerializeField] public ShieldController shieldController;
    /// <summary>
    /// Holds each active power-up at most once; re-activation runs Activate again without adding a
    /// second entry.
    /// </summary>
    private readonly List<BasePowerup> currentPowerups = new List<BasePowerup>();
    
    private int upgradeLevel_Magnet;
    private int upgradeLevel_Jetpack;
    private int upgradeLevel_DoubleScore;
    private int upgradeLevel_SpeedBoost;

    private int _collectedPowerups;

    public int CollectedPowerups => _collectedPowerups;

    public bool isPowerupActivated(PowerupType type)
    {
        return currentPowerups.Count(o => o.Type == type) > 0;
    }

    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
        GlobalMessenger.OnRevive += OnRevive;
        foreach (var powerup in availablePowerups)
        {
            powerup.Init(this);
        }
    }

    void Update() {

    }

    public void ActivatePowerup(PowerupType type)
    {
        // SingleOrDefault throws if two available power-ups share a type; it yields null only when
        // none match, which logs an error.
        var found = availablePowerups.SingleOrDefault(o => o.Type == type);
        if (found != null)
        {
            MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupPowerups, 1);
            MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.ActivatePowerup);
            // Counts every successful pickup, start boost included, for the achievement sent at
            // reset.
            _collectedPowerups++;
            switch (type)
            {
                case PowerupType.Magnet:
                    // The upgrade level indexes the duration table, e.g. level 2 reads
                    // POWERUP_UPGRADE_DURATIONS[2]; a level past the table's end throws.
                    found.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_Magnet]);
                    MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupMagnet, 1);
                    break;
                case PowerupType.Jet:
                    MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupJetpack, 1);
                    found.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_Jetpack]);
                    // The amount of jet spawning is also chosen by the jetpack level, from a
                    // separate table.
                    MSingleton<Fasade>.Instance.interactiveManager.StartJetSpawning(ConstData.JET_PATTERNS_AMOUNT_PER_UPGRADE[upgradeLevel_Jetpack]);
                    break;
                case PowerupType.DoubleScore:
                    if (Balancer.SIMULATOR)
                    {
                        // In simulator mode the double-score duration comes from the simulated
                        // level instead of the player's inventory.
                        found.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[MSingleton<Balancer>.Instance.simulatedx2ScoreUpdateLvl]);
                        MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupX2Score, 1);
                        break;
                    }
                    found.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_DoubleScore]);
                    MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupX2Score, 1);
                    break;
                case PowerupType.SpeedBoost:
                    MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Tornado);
                    found.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_SpeedBoost]);
                    MSingleton<MissionManager>.Instance.UpdateMission(MissionType.PickupTornado, 1);
                    break;
                case PowerupType.StartBoost:
                    MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Tornado);
                    MSingleton<MissionManager>.Instance.UpdateMission(MissionType.UseStartBoost, 1);
                    // The start boost ignores upgrades and always lasts 7 seconds.
                    found.Activate(7f);
                    break;
            }
            if (!currentPowerups.Contains(found))
            {
                currentPowerups.Add(found);
            }
            GlobalMessenger.OnPowerupActivated(type);
        }
        else
        {
            Debug.LogError("Powerup is not activated");
        }
    }

    public void OnDeactivated(BasePowerup powerup)
    {
        // Called from BasePowerup.Deactivate; removing a power-up that is not in the list does
        // nothing.
        currentPowerups.Remove(powerup);
    }

    void OnResetAndLoadMainScreen()
    {
        if (_collectedPowerups > 0)
        {
            MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_CollectPowerups, _collectedPowerups);
        }
        // Clear, unlike Deactivate, does not call OnDeactivated, so the list is not modified while
        // ForEach walks it; it is emptied afterwards.
        currentPowerups.ForEach(o => o.Clear());
        currentPowerups.Clear();
        this.shieldController.Clear();
        _collectedPowerups = 0;
    }

    void OnStartRun()
    {
        _collectedPowerups = 0;
        upgradeLevel_SpeedBoost = MSingleton<GameData>.Instance.playerInventory.GetUpgradeLevel("SPEED_BOOST");
        upgradeLevel_Magnet = MSingleton<GameData>.Instance.playerInventory.GetUpgradeLevel("MAGNET");
        upgradeLevel_Jetpack = MSingleton<GameData>.Instance.playerInventory.GetUpgradeLevel("JETPACK");
        upgradeLevel_DoubleScore = MSingleton<GameData>.Instance.playerInventory.GetUpgradeLevel("2XSORE");
        // Loads the shield count and shows the shield button for the new run.
        this.shieldController.Initialize();
    }

    void OnPlayerKilled(int id)
    {
        // Pausing stops each countdown's clock without ending the power-up, so the remaining time
        // is kept until revival.
        currentPowerups.ForEach(o => o.Pause());
    }

    void OnRevive()
    {
        currentPowerups.ForEach(o => o.Resume());
    }

    void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
        GlobalMessenger.OnRevive -= OnRevive;
    }
}
