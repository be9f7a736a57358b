/*
 * Streams environment blocks ahead of the player and chooses which themed world supplies them.
 * Awake finds the player container, initializes every world, resets the spawn counters and
 * subscribes to the run-start and reset messages. During a run, Update places a new block each
 * time the player passes the next checkpoint. A self-repeating Invoke toggles between the Town and
 * Village worlds every ENVIRO_SWITCH_TIME seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class EnviroManager : MSingleton<EnviroManager>
{
    /// <summary>
    /// These starting values are replaced in Awake by OnResetAndLoadMainScreen, which sets them to
    /// 27, 192 and 3.
    /// </summary>
    private float lastSpawnPosition = 66f;
    private float blockSize = 32 * 6;
    private float spawnPositionCheck = 2f;

    public List<EnviroWorld> worlds = new List<EnviroWorld>();

    public Color cameraBckColor;
    public Color fogColor;
    public float fogStart;
    public float fogEnd;
    public Texture texture;
    public Color ambientColor;

    Transform _player;
    EnviroWorld _currentWorld;

    public override void Awake()
    {
        base.Awake();
        _player = GameObject.FindGameObjectWithTag("PlayerContainer").transform;

        foreach (var world in worlds)
        {
            world.Initialize();
        }

        OnResetAndLoadMainScreen();

        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
    }

    void Start()
    {
        ApplyThemeSettings();
    }

    public void ApplyThemeSettings()
    {
        Camera.main.backgroundColor = cameraBckColor;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance = fogEnd;
        // Trilight mode with the same color for sky, equator and ground gives one flat ambient
        // tint.
        RenderSettings.ambientMode = AmbientMode.Trilight;
        RenderSettings.ambientGroundColor = ambientColor;
        RenderSettings.ambientEquatorColor = ambientColor;
        RenderSettings.ambientSkyColor = ambientColor;
    }

    void Update()
    {
        // After a reset the checkpoint is 3 and the last block sits at 27. When the player reaches
        // z 3, the checkpoint moves to 195 and a block is placed at 219, which becomes the new
        // last position.
        if (_player.position.z >= spawnPositionCheck)
        {
            spawnPositionCheck += blockSize;
            _currentWorld.PutNewBlockAt(new Vector3(0, 0, lastSpawnPosition + blockSize));
            lastSpawnPosition = lastSpawnPosition + blockSize;
        }
    }

    public void SwitchWorldQuiet()
    {
        if (_currentWorld.Type == EnviroWorldType.Town)
        {
            // Only the world reference changes: blocks already placed stay, and later blocks come
            // from the other world. SingleOrDefault yields null if no world has the type and
            // throws if several do.
            _currentWorld = worlds.SingleOrDefault(o => o.Type == EnviroWorldType.Village);
        }
        else
        {
            _currentWorld = worlds.SingleOrDefault(o => o.Type == EnviroWorldType.Town);
        }
    }

    public void AvtivateWorld(EnviroWorldType worldType)
    {
        List<Vector3> oldPositions = new List<Vector3>();

        if (_currentWorld != null)
        {
            if (worldType == _currentWorld.Type)
            {
                return;
            }

            // The old world's block positions are captured before Reset returns those blocks, then
            // the new world fills the same positions so the track stays continuous.
            oldPositions = _currentWorld.GetCuttentSpawnedPositions();
            _currentWorld.Reset();
        }

        _currentWorld = worlds.SingleOrDefault(o => o.Type == worldType);
        foreach (var pos in oldPositions)
        {
            _currentWorld.PutNewBlockAt(pos);
        }
    }

    void AutoSwitchTheme()
    {
        SwitchWorldQuiet();
        // Re-schedules itself, so switching repeats until CancelInvoke runs on the next run start
        // or reset.
        Invoke("AutoSwitchTheme", RemoteData.ENVIRO_SWITCH_TIME);
    }

    private void OnStartRun()
    {
        CancelInvoke("AutoSwitchTheme");
        Invoke("AutoSwitchTheme", RemoteData.ENVIRO_SWITCH_TIME);
        AvtivateWorld(EnviroWorldType.Town);
    }

    private void OnResetAndLoadMainScreen()
    {
        CancelInvoke("AutoSwitchTheme");

        foreach (var world in worlds)
        {
            world.Reset();
        }

        _currentWorld = null;
        lastSpawnPosition = 27f;
        blockSize = 32 * 6;
        spawnPositionCheck = 3f;
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
    }

}
