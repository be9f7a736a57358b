/*
 * Spawns track content ahead of the player. Awake creates every block prefab from each Resources
 * folder and puts them into pools by type. Update places one block further ahead each time the
 * player passes a checkpoint. A block moves from its pool's available list into used, and goes
 * back when more than four are on the track, so it is never in both lists. The block type comes
 * from the tutorial state, a unique-item roll with a cooldown, a timed powerup flag, or weighted
 * odds from the current progression set. Jet mode runs a second spawner with its own pool, and the
 * run start and reset events put all counters back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using PribeNex;

public class InteractiveManager : MonoBehaviour, IProgressionObject
{
    public bool ignoreProgression;
    public Transform container;
    public Transform player;

    /// <summary>
    /// spawnPositionCheck is the player Z that triggers the next spawn, and spawnPoint is where
    /// that block goes. Both grow by currentInterval together, so every block lands 63 units past
    /// its trigger (65 - 2).
    /// </summary>
    private float spawnPoint = 65;
    private float currentInterval = 50;
    private float spawnPositionCheck = 2f;
    /// <summary>
    /// Each prefab created in InitColection is placed at this X, and the value grows by 30 per
    /// prefab, so idle pooled blocks sit side by side.
    /// </summary>
    private float _spawnOffset = 100;

    private bool spawnPowerupPattern;

    /// <summary>
    /// ApplyProgression spreads currentInterval across this range. A progression of 0 gives 25, 1
    /// gives 36 and 0.5 gives 25 + 0.5 * 11 = 30.5. Before the first call the interval stays at 50.
    /// </summary>
    public Vector2 intervalRange = new Vector2(25f, 36f);
    
    /// <summary>
    /// The rocket speed comes from this range the same way: a progression of 0.5 gives 21 + 0.5 *
    /// 16 = 29.
    /// </summary>
    private Vector2 rocketSpeedRange = new Vector2(21f, 37f);

    private int _currentProgressionLvl;

    /// <summary>
    /// Awake sorts this list by precentage. OnStartRun reads entry 0, so the list must not be
    /// empty.
    /// </summary>
    public List<ProgressionSet> gameProgression = new List<ProgressionSet>();
    public ProgressionSet currentBalance;

    public List<PladeHolderData> placeHolderData = new List<PladeHolderData>();
    public List<CollectionData> collections = new List<CollectionData>();
    /// <summary>
    /// Blocks now on the track, oldest first. PutNewBlockAt recycles from index 0.
    /// </summary>
    public List<InteractiveBlock> used = new List<InteractiveBlock>();

    #region Jet fix spawni

    private float _jetInterval = 45;
    private float _jetSpawnCheck;
    private float _jetSpawnPoint;

    private CollectionData _jetCollectionData;
    private int _jetPatternsToSpawn;
    /// <summary>
    /// Jet blocks now placed, oldest first. They are kept apart from used, so the two spawners
    /// never recycle each other's blocks.
    /// </summary>
    private readonly List<InteractiveBlock> _usedJetPatters = new List<InteractiveBlock>();
    #endregion
    
    private bool _isInJetMode;
    
    private void Awake()
    {
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        
        InitColection("Collections/ObstaclesEasy", InteractiveBlockType.ObstaclesEasy);
        InitColection("Collections/ObstacleMedium", InteractiveBlockType.ObstacleMedium);
        InitColection("Collections/ObstacleHard", InteractiveBlockType.ObstacleHard);
        InitColection("Collections/Coins", InteractiveBlockType.Coins);
        InitColection("Collections/Powerups", InteractiveBlockType.Powerup);
        InitColection("Collections/JetPatterns", InteractiveBlockType.JetPack);
        InitColection("Collections/Tutorial", InteractiveBlockType.Tutorial);
        InitColection("Collections/UniqueItems", InteractiveBlockType.UniqueItem);


        // ApplyProgression only compares the next entry's threshold, so the entries must be in
        // rising order.
        gameProgression = gameProgression.OrderBy(o => o.precentage).ToList();

        // InitColection makes exactly one JetPack collection in Awake, so this finds a single
        // match.
        _jetCollectionData = collections.SingleOrDefault(o => o.type == InteractiveBlockType.JetPack);
    }
    
    private void InitColection(string path, InteractiveBlockType type)
    {
        Object[] objects = Resources.LoadAll(path);
        CollectionData collection = new CollectionData(type);

        foreach (Object obj in objects)
        {
            GameObject go = Instantiate(obj, new Vector3(_spawnOffset, 0, 0), Quaternion.identity) as GameObject;
            go.transform.SetParent(container);

            InteractiveBlock block = go.GetComponent<InteractiveBlock>();

            collection.available.Add(block);
            // The block joins the pool before Init, and Init ends by deactivating it, so every
            // pooled block starts hidden.
            block.Init(this);

            _spawnOffset += 30;
        }

        collections.Add(collection);
    }
    
    private void Update()
    {
        float playerZPos = player.position.z;

        // Only one block is placed per frame, so a player who jumps past several intervals at once
        // gets the rest on later frames.
        if (playerZPos >= spawnPositionCheck)
        {
            spawnPositionCheck += currentInterval;
            spawnPoint += currentInterval;
            PutNewBlockAt(new Vector3(0, 0, spawnPoint));
        }

        if (_isInJetMode)
        {
           JetModeUpdate(playerZPos);
        }
    }

    private IEnumerator PowerupSpawner()
    {
        // The timer runs again after each powerup block is chosen, so powerup blocks come at
        // random intervals between the remote minimum and maximum.
        yield return new WaitForSeconds(Random.Range(RemoteData.POWERUP_TIME_TO_GET_MIN, RemoteData.POWERUP_TIME_TO_GET_MAX));

        spawnPowerupPattern = true;
    }
    
    public void PutNewBlockAt(Vector3 pos)
    {
        // When four blocks are placed, the oldest goes back before a new one is added, so at most
        // four are ever on the track.
        if (used.Count > 3)
        {
            PutBack(used[0]);
        }

        InteractiveBlock block = GetInteractiveBlock();

        // A null block leaves an empty slot. spawnPoint has already moved on, so the next block is
        // still spaced correctly.
        if (block == null)
        {
            return; 
        }

        used.Add(block);
        block.transform.position = pos;
        
        block.ActivateBlock();
    }

    private bool uniqueItemCooldown = false;
    
    private InteractiveBlock GetInteractiveBlock()
    {
        InteractiveBlockType typeToGenerate = InteractiveBlockType.Nothing;

        // During the tutorial only the first call, which starts the tutorial, places the tutorial
        // block. Every later call returns null and leaves a gap.
        if (TutorialManager.IS_IN_TUTORIAL)
        {
            if (MSingleton<TutorialManager>.Instance.tutorialInitialized == false)
            {
                MSingleton<TutorialManager>.Instance.InitializeTutorial();

                typeToGenerate = InteractiveBlockType.Tutorial;
            }
            else
            {
                return null;
            }
        }
        else
        {
            // Random.Range(0, 101) returns 0 to 100, so a chance of 10 succeeds on 10 of 101
            // values. The other checks come first, so the roll is skipped while the cooldown runs
            // or no unique skin can be unlocked.
            if (!uniqueItemCooldown && MSingleton<SkinManager>.Instance.IsAnyUniqueSkinAvailableToUnlock() && Random.Range(0, 101) < RemoteData.UNIQUE_ITEM_CHANCE)
            {
                typeToGenerate = InteractiveBlockType.UniqueItem;
                
                uniqueItemCooldown = true;
                // The coroutine is started by name, so StopCoroutine with the same string can
                // cancel it. This restarts the full cooldown.
                StopCoroutine("UniqueItemCooldown");
                StartCoroutine("UniqueItemCooldown");
            }
            else if (spawnPowerupPattern)
            {
                typeToGenerate = InteractiveBlockType.Powerup;
                // The flag is cleared when it is used, and the timer starts again, so the next
                // powerup block waits a new random delay.
                spawnPowerupPattern = false;

                StartCoroutine("PowerupSpawner");
            }
            else
            {
                // The four weights become running totals. With coins 40, easy 30, medium 20 and
                // hard 10, the limits are 40, 70, 90 and 100, so a roll of 55 gives ObstaclesEasy.
                // If the weights add up to less than 100, the higher rolls give Nothing and no
                // block is placed.
                int coins = currentBalance.balance.coins;
                int easy = coins + currentBalance.balance.easy;
                int medium = easy + currentBalance.balance.medium;
                int hard = medium + currentBalance.balance.hard;
                // This counts every weighted roll for the set, including rolls that give Nothing.
                currentBalance.spawnedPatterns++;

                int chanc = Random.Range(1, 101);

                if (chanc <= coins)
                {
                    typeToGenerate = InteractiveBlockType.Coins;
                }
                else if (chanc <= easy)
                {
                    typeToGenerate = InteractiveBlockType.ObstaclesEasy;
                }
                else if (chanc <= medium)
                {
                    typeToGenerate = InteractiveBlockType.ObstacleMedium;
                }
                else if (chanc <= hard)
                {
                    typeToGenerate = InteractiveBlockType.ObstacleHard;
                }
            }
        }
        

        if (typeToGenerate == InteractiveBlockType.Nothing)
        {
            Debug.Log("nothing");
            return null;
        }

        CollectionData collection = collections.SingleOrDefault(o => o.type == typeToGenerate);
        if (collection.available.Count > 0)
        {
            // Any available block of the type can be picked, and it leaves available until PutBack
            // returns it.
            InteractiveBlock block = collection.available[Random.Range(0, collection.available.Count)];
            collection.available.Remove(block);
            return block;
        }

        Debug.LogError("Not enough patterns!");
        return null;
    }

    private IEnumerator UniqueItemCooldown()
    {
        yield return new WaitForSeconds(RemoteData.UNIQUE_ITEM_COOLDOWN);
        uniqueItemCooldown = false;
    }
    
    public void PutBack(InteractiveBlock block)
    {
        used.Remove(block);
        // The block goes back to the pool that matches its own type field, so that field must
        // match the folder it was loaded from.
        collections.SingleOrDefault(o => o.type == block.type).available.Add(block);
        block.DeactivateBlock();
    }

    public GameObject GetPrefab(PlaceHolderType placeholderType)
    {
        // Each placeholder type should be listed only once, because SingleOrDefault throws on
        // duplicates.
        PladeHolderData pladeHolder = placeHolderData.SingleOrDefault(o => o.type == placeholderType);
        if (pladeHolder == null)
        {
            Debug.LogError(placeholderType.ToString());
        }
        return pladeHolder.prefab;
    }


    public void ApplyProgression(float currentProgression)
    {
        if (ignoreProgression) return;

        // Each call moves up at most one level, so a jump past two thresholds takes two calls to
        // catch up.
        if (_currentProgressionLvl + 1 < gameProgression.Count)
        {
            if (currentProgression >= gameProgression[_currentProgressionLvl + 1].precentage)
            {
                _currentProgressionLvl++;
                currentBalance = gameProgression[_currentProgressionLvl];
            }
        }

        float difrence = intervalRange.y - intervalRange.x;
        // The new interval only applies from the next spawn, because spawnPositionCheck and
        // spawnPoint have already been moved by the old one.
        currentInterval = intervalRange.x + currentProgression * difrence;

        difrence = rocketSpeedRange.y - rocketSpeedRange.x;
        Obstacle_Rocket.Speed = rocketSpeedRange.x + currentProgression * difrence;
    }

    private void OnStartRun()
    {
        _currentProgressionLvl = 0;
        // Every run starts again from the first, lowest-threshold balance set.
        currentBalance = gameProgression[_currentProgressionLvl];

        spawnPowerupPattern = false;
        StopCoroutine("PowerupSpawner");
        StartCoroutine("PowerupSpawner");
    }

    private void OnResetAndLoadMainScreen()
    {
        // Jet blocks go back to their pool first, so that pool is full again before the main pool
        // is emptied below.
        ClearJetSpawning();
        _isInJetMode = false;

        uniqueItemCooldown = false;
        StopCoroutine("UniqueItemCooldown");

        // Every placed block goes back to its type's pool, hidden and at its base position.
        foreach (InteractiveBlock block in Helpers.Reverse(used))
        {
            PutBack(block);
        }

        // These match the field defaults, so the next run starts with the same spacing. The pooled
        // blocks keep their positions, because _spawnOffset is only read in Awake.
        spawnPoint = 65;
        currentInterval = 50;
        spawnPositionCheck = 2f;
        _spawnOffset = 100;
        
        spawnPowerupPattern = false;
        StopCoroutine("PowerupSpawner");
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
    }

    #region Jet fix
    private void JetModeUpdate(float playerZPos)
    {
        // Once the remaining count reaches zero, no more jet blocks are placed, even though jet
        // mode is still on.
        if (playerZPos >= _jetSpawnCheck && _jetPatternsToSpawn > 0)
        {
            _jetSpawnCheck += _jetInterval;
            _jetSpawnPoint += _jetInterval;
            CreateNewJetPrefab();
        }
    }

    private void CreateNewJetPrefab()
    {
        _jetPatternsToSpawn--;

        // At least one jet block must be available here. The block is picked at random and placed
        // at the current jet spawn point.
        InteractiveBlock block = _jetCollectionData.available[Random.Range(0, _jetCollectionData.available.Count)];
        block.transform.position = new Vector3(0, 0, _jetSpawnPoint);
        block.ActivateBlock();

        _jetCollectionData.available.Remove(block);
        _usedJetPatters.Add(block);

        // The block is added before trimming, so up to five jet blocks stay placed, and the oldest
        // goes back when a sixth arrives.
        if (_usedJetPatters.Count > 5)
        {
            PutBackJetPrefab(_usedJetPatters[0]);
        }
    }

    private void PutBackJetPrefab(InteractiveBlock jetBlock)
    {
        _usedJetPatters.Remove(jetBlock);
        _jetCollectionData.available.Add(jetBlock);

        jetBlock.DeactivateBlock();
    }
    
    public void StartJetSpawning(int patternsToSpawn)
    {
        _jetPatternsToSpawn = patternsToSpawn;
        // For a player at z, the first two blocks go to z+55 and z+100, and the first check is at
        // z+45. At that check a third block goes to z+145, so each new block lands 100 units past
        // its trigger. These two blocks also reduce the remaining count.
        _jetSpawnCheck = player.position.z + _jetInterval;
        _jetSpawnPoint = player.position.z + _jetInterval + 10;

        CreateNewJetPrefab();
        _jetSpawnPoint += _jetInterval;
        CreateNewJetPrefab();

        _isInJetMode = true;
    }

    public void StopJetSpawning()
    {
        // Only new jet spawns stop. Blocks already placed stay until ClearJetSpawning returns
        // them.
        _isInJetMode = false;
    }

    public void ClearJetSpawning()
    {
        // All placed jet blocks go back to the jet pool and are deactivated, and the list is then
        // emptied.
        _usedJetPatters.ForEach(o => {_jetCollectionData.available.Add(o);}); 
        _usedJetPatters.ForEach(o => {o.DeactivateBlock();}); 
        _usedJetPatters.Clear();
    }
    
    #endregion
}

[System.Serializable]
public class PladeHolderData
{
    /// <summary>
    /// Links a placeholder type to the prefab that GetPrefab hands to InteractiveBlock.Init for
    /// each matching placeholder.
    /// </summary>
    public PlaceHolderType type;
    public GameObject prefab;
}

/// <summary>
/// collenction of pattenr prefabs, to optimize unity partical system we recycle already instantiated prefabs
/// </summary>
[System.Serializable]
public class CollectionData
{
    public InteractiveBlockType type;

    public List<InteractiveBlock> available = new List<InteractiveBlock>();

    public CollectionData(InteractiveBlockType type)
    {
        this.type = type;
        // The constructor replaces the list with a new empty one, so each collection starts with
        // nothing until InitColection fills it.
        this.available = new List<InteractiveBlock>();
    }
}

[System.Serializable]
public class ObstacleBalanceData
{
    /// <summary>
    /// These are percentage weights that GetInteractiveBlock reads as running totals against a roll
    /// from 1 to 100.
    /// </summary>
    public int coins;
    public int easy;
    public int medium;
    public int hard;
}

/// <summary>
/// This is one difficulty level. Its type weights apply once the progression value reaches
/// precentage.
/// </summary>
[System.Serializable]
/// <summary>
/// type to defince probabilitz to spawn one of four type at definde proggress
/// pernentage in wich lvl type is selectes
/// balance deffining percentage in wich differnt prefab is selected
/// </summary>
public class ProgressionSet
{
    public string name;
    public float precentage;
    public ObstacleBalanceData balance;
    /// <summary>
    /// Only GetInteractiveBlock changes this count, adding one for each weighted roll made with
    /// this set.
    /// </summary>
    public int spawnedPatterns;

    public override string ToString()
    {
        return string.Format("{0} c:{1} e:{2} m:{3} h{4}", name, balance.coins, balance.easy, balance.medium, balance.hard);
    }
}
