/*
 * A pickup that chooses its type at random each time it is activated, from a pool shared by all
 * instances. DoubleScore and Magnet are always candidates. SpeedBoost and Jet join only when no
 * Jet, SpeedBoost or StartBoost is running and no Jet or SpeedBoost pickup is already spawned. The
 * type picked last is always left out. Spawned pickups are tracked in a static list until
 * Deactivate. A StartBoost activation turns any spawned Jet or SpeedBoost into DoubleScore, and
 * Consume triggers the effect and hides the pickup.
 */
using System.Collections.Generic;
using System.Linq;

using PribeNex;
using UnityEngine;

public class Powerup : MonoBehaviour, IInteractiveObject
{
    private GameObject _currentSkin;
    public  GameObject[] skins;

    public PowerupType powerupType;

    private PowerupManager _powerupManager;

    private void Awake()
    {
        _powerupManager = Fasade.Instance.powerupManager;
    }

    public void Activate()
    {
        GlobalMessenger.OnPowerupActivated  += OnPowerupActivated;
        gameObject.SetActive(true);
        
        // The pool is static and rebuilt on every activation; the last spawned type can remove at
        // most one candidate, so it always has at least one entry.
        _availablePowerups.Clear();
        AddAvailablePowerup(PowerupType.DoubleScore);
        AddAvailablePowerup(PowerupType.Magnet);

        if (!_powerupManager.isPowerupActivated(PowerupType.Jet) && !_powerupManager.isPowerupActivated(PowerupType.SpeedBoost) &&
            !_powerupManager.isPowerupActivated(PowerupType.StartBoost) &&
            !IsPowerupAlreadySpawned(PowerupType.Jet) && !IsPowerupAlreadySpawned(PowerupType.SpeedBoost))
        {
            AddAvailablePowerup(PowerupType.SpeedBoost);
            AddAvailablePowerup(PowerupType.Jet);
        }

        // Example: last type Magnet, movement powerups blocked → pool [DoubleScore] → DoubleScore
        // is certain; unblocked, it is one of DoubleScore, SpeedBoost or Jet.
        powerupType     = _availablePowerups[Random.Range(0, _availablePowerups.Count)];
        _lastSpawnedPowerup = powerupType;

        // The skins array is indexed by the enum's integer value, so its order must follow
        // PowerupType.
        _currentSkin = skins[(int) powerupType];
        _currentSkin.SetActive(true);
        
        // Registration lets other instances see this type through IsPowerupAlreadySpawned;
        // Deactivate removes it.
        _spawnedPowerups.Add(this);
    }

    /// <summary>
    /// Leaves out the last spawned type so two pickups in a row never share a type.
    /// </summary>
    private void AddAvailablePowerup(PowerupType type)
    {
        if(type != _lastSpawnedPowerup)
            _availablePowerups.Add(type);
    }

    private void OnPowerupActivated(PowerupType type)
    {
        // Converts only a Jet or SpeedBoost pickup that is still on the field; _lastSpawnedPowerup
        // is not updated by the swap.
        if (type == PowerupType.StartBoost)
        {
            if(powerupType == PowerupType.Jet || powerupType == PowerupType.SpeedBoost)
            {
                powerupType = PowerupType.DoubleScore;
                _currentSkin.SetActive(false);
                _currentSkin = skins[(int) powerupType];
                _currentSkin.SetActive(true);
            }
        }
    }

    public void Deactivate()
    {
        GlobalMessenger.OnPowerupActivated   -= OnPowerupActivated;
        
        _spawnedPowerups.Remove(this);
        // Deactivate can run before any Activate, when no skin has been chosen yet.
        if (_currentSkin)
        {
            _currentSkin.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    public void Consume()
    {
        Fasade.Instance.fxController.CreateCollectPowerupFx(transform.position + Vector3.up * 2f);
        Fasade.Instance.powerupManager.ActivatePowerup(powerupType);
        Deactivate();
    }

    /// <summary>
    /// Only unsubscribes; the pickup stays visible and registered in the spawned list.
    /// </summary>
    public void Destroy()
    {
        GlobalMessenger.OnPowerupActivated   -= OnPowerupActivated;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Deactivator") Deactivate();
    }

    private static readonly List<Powerup> _spawnedPowerups = new List<Powerup>();

    /// <summary>
    /// Starts as DoubleScore, so the very first pickup of a session cannot be DoubleScore.
    /// </summary>
    private static PowerupType _lastSpawnedPowerup = PowerupType.DoubleScore;

    private static readonly List<PowerupType> _availablePowerups = new List<PowerupType>();

    /// <summary>
    /// True when any registered pickup currently holds the given type.
    /// </summary>
    private static bool IsPowerupAlreadySpawned(PowerupType powerupType)
    {
        return _spawnedPowerups.Count(o => o.powerupType == powerupType) > 0;
    }
}
