/*
 * Drives one player object through a small state machine built from four state components on the
 * same GameObject: menu, movement, killed and paused. Global game events such as run start, pause,
 * revive, teleport and reset arrive here, along with collision reports from PlayerTrigger. They
 * become named transitions, power-up flags or effects played through Fasade and SoundManager. The
 * _isImmortal and _isKilled flags decide how an obstacle hit is resolved, so each path that sets
 * one must also clear it. A death runs from OnObjectTriggered to OnPlayerKilled, into StateKilled,
 * and back through OnKilledAnimationDone to the gameplay manager.
 */
using System;
using PribeNex;
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
    /// <summary>
    /// Holds the states added in Awake; Update and FixedUpdate forward to whichever of them is
    /// current.
    /// </summary>
    private PlayerFsmMachine _fsm;
    private PlayerAnimationController _animationController;
    private StateMenu _stateMenu;
    private StateMovement _stateMovement;
    private StateKilled _stateKilled;
    private StatePaused _statePaused;
    
    /// <summary>
    /// When set, touching an obstacle destroys the obstacle instead of killing the player. Jet,
    /// speed boost and teleport each set it and clear it again on their own end path.
    /// </summary>
    private bool _isImmortal;
    /// <summary>
    /// Blocks all further collision handling after a death until OnStartRun or OnRevive clears it,
    /// so a second obstacle touched at the same moment cannot report the kill twice.
    /// </summary>
    private bool _isKilled;
    private bool _isInvisible;

    /// <summary>
    /// Each subscription here has a matching removal in OnDestroy, so the static events keep no
    /// reference to a destroyed player. The GetComponent calls need every state component on this
    /// same GameObject.
    /// </summary>
    private void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPauseGame += OnPauseGame;
        GlobalMessenger.OnRevive += OnRevive;
        GlobalMessenger.OnTeleportStart += OnTeleportStart;
        GlobalMessenger.OnTeleportMiddle += OnTeleportMiddle;
        GlobalMessenger.OnTeleportEnd += OnTeleportEnd;
        
        
        _animationController = GetComponent<PlayerAnimationController>();
        _stateMenu = GetComponent<StateMenu>();
        _stateMovement = GetComponent<StateMovement>();
        _stateKilled = GetComponent<StateKilled>();
        _statePaused = GetComponent<StatePaused>();

        _fsm = new PlayerFsmMachine();
        _fsm.AddState(_stateMenu);
        _fsm.AddState(_stateMovement);
        _fsm.AddState(_stateKilled);
        _fsm.AddState(_statePaused);
        // Transition names come from E_FsmTransition.ToString, so FsmTransition must pass the same
        // enum values for a lookup to match. Menu leads only to movement; movement leads to killed
        // or paused; both of those lead back to movement.
        _stateMenu.AddTransition(new FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
        
        _stateMovement.AddTransition(new FsmTransition(E_FsmTransition.toKilled.ToString(), _stateKilled));
        _stateMovement.AddTransition(new FsmTransition(E_FsmTransition.toPaused.ToString(), _statePaused));
        
        _stateKilled.AddTransition(new FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
        
        _statePaused.AddTransition(new FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
    }

    /// <summary>
    /// Jet and speed boost both replace the movement speed and make the player immortal. The jet
    /// also hides the line helper and clears obstacles within radius 75.
    /// </summary>
    public void ActivateJet(float gameSpeed)
    {
        Fasade.Instance.fxController.SetLineHelperVisilility(false);
        _stateMovement.SetGameSpeed(gameSpeed);
        _isImmortal = true;
        _animationController.PlayJetAnimation();
        DestroyObstaclesInArea(75);
    }

    /// <summary>
    /// Clears obstacles within 75 again so none is in contact when immortality ends, then spawns
    /// puffs for player IDs 0 and 1.
    /// </summary>
    public void DeactivateJet()
    {
        Fasade.Instance.fxController.SetLineHelperVisilility(true);
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit);
        _isImmortal = false;
        _animationController.StopJetAnimation();
        DestroyObstaclesInArea(75);
        Fasade.Instance.fxController.CreatePlayerPuffFx(0);
        Fasade.Instance.fxController.CreatePlayerPuffFx(1);
    }

    public void ActivateSpeedBoost(float gameSpeed)
    {
        _stateMovement.SetGameSpeed(gameSpeed);
        _isImmortal = true;
    }

    public void DeactivateSpeedBoost()
    {
        // Obstacles within 50 are cleared before immortality is turned off.
        DestroyObstaclesInArea(50);
        _isImmortal = false;
    }

    /// <summary>
    /// The teleport runs over three events: start locks all input and makes the player immortal,
    /// middle deactivates every interactive object within 70, and end unlocks input and restores
    /// mortality.
    /// </summary>
    private void OnTeleportStart()
    {
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit);
        _stateMovement.currentLock = InputLock.LockAll;
        _isImmortal = true;
        Fasade.Instance.fxController.PlayPortalFx();
        Fasade.Instance.fxController.SetFootStepsFxVisibility(false);
    }

    private void OnTeleportMiddle()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.PortalOut);
        // Calls Deactivate on every interactive type, not only on obstacles as
        // DestroyObstaclesInArea does.
        ClearAllObjectsInArea(70);
    }

    private void OnTeleportEnd()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.SmallExplosion);
        Fasade.Instance.fxController.ShakeCamera(ShakeType.Revive);
        Fasade.Instance.fxController.PlayPortalFx();
        _stateMovement.currentLock = InputLock.Unlocked;
        _isImmortal = false;
        Fasade.Instance.fxController.SetFootStepsFxVisibility(true);
    }

    public void FsmTransition(E_FsmTransition transition)
    {
        _fsm.DoTransition(transition.ToString());
    }
    
    /// <summary>
    /// Called by PlayerTrigger. The playerID is passed unchanged to the kill path.
    /// </summary>
    public void OnObjectTriggered(BaseInteractiveObject o, int playerID)
    {
        // A killed or invisible player ignores every contact, coins included.
        if (_isKilled || _isInvisible)
        {
            return;
        }
        switch (o.Type)
        {
            // Obstacle priority: immortality destroys the obstacle; otherwise an active shield is
            // spent and obstacles within 50 are cleared; otherwise the player dies.
            case InteractiveObjectType.Obstacle:
                if (_isImmortal)
                {
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
                    PribeNex.HapticManager.Impact(ImpactFeedback.Medium);
                    o.Destroy();
                } 
                else if (ShieldController.Instance.isActivated)
                {
                    ShieldController.Instance.DeactivateShield();
                    Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit);
                    DestroyObstaclesInArea(50);
                    PribeNex.HapticManager.Impact(ImpactFeedback.Medium);
                }
                else
                {
                    PribeNex.HapticManager.Impact(ImpactFeedback.Medium);
                    _isKilled = true;
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.GetHit);

                    OnPlayerKilled(playerID);
                }
                break;
                
            case InteractiveObjectType.Coin:
                o.Consume();
                break;
            
            case InteractiveObjectType.Item:
                o.Consume();
                break;
            
            case InteractiveObjectType.TutorialTrigger:
                o.Consume();
                break;
            
            case InteractiveObjectType.EnviroObject:
                SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
                PribeNex.HapticManager.Impact(ImpactFeedback.Light);
                o.Destroy();
                break;
        }
    }

    /// <summary>
    /// Kills with player ID 0 and does not check _isKilled first.
    /// </summary>
    public void BalancerKillRemotely()
    {
        _isKilled = true;
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.GetHit);
        OnPlayerKilled(0);
    }

    public void OnUnlockInputTriggered()
    {
        // During the tutorial the lock is left unchanged here.
        if (TutorialManager.IS_IN_TUTORIAL == false)
        {
            _stateMovement.currentLock = InputLock.Unlocked;
        }
    }

    /// <summary>
    /// Effects and the gameplay manager are notified first. Then the switch to the killed state
    /// starts StateKilled's delayed call to OnKilledAnimationDone.
    /// </summary>
    private void OnPlayerKilled(int playerID)
    {
        Fasade.Instance.fxController.CreatePlayerPuffFx(playerID);
        Fasade.Instance.gamePlayManager.OnPlayerKilled(playerID);
        FsmTransition(E_FsmTransition.toKilled);
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit);

        _animationController.OnPlayerKilled(playerID);
    }
    
    public void OnKilledAnimationDone()
    {
        Fasade.Instance.gamePlayManager.OnKilledAnimationDone();
    }

    /// <summary>
    /// Plays the explosion sound on every call, even when no obstacle lies inside the radius. The
    /// radius is in world units around the player's position.
    /// </summary>
    public void DestroyObstaclesInArea(float area)
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
        var collidersInArea = Physics.OverlapSphere(transform.position, area);
        foreach (var c in collidersInArea)
        {
            var e = c.GetComponent<BaseInteractiveObject>();
            if (e != null && e.Type == InteractiveObjectType.Obstacle)
            {
                e.Destroy();
            }
        }
    }

    public void ClearAllObjectsInArea(float area)
    {
        var collidersInArea = Physics.OverlapSphere(transform.position, area);
        foreach (var c in collidersInArea)
        {
            var e = c.GetComponent<BaseInteractiveObject>();
            if (e != null)
            {
                e.Deactivate();
            }
        }
    }
    
    /// <summary>
    /// Moves the player back to the origin and restarts the machine in the menu state through
    /// RunFSM, since no transition leads into the menu.
    /// </summary>
    private void OnResetAndLoadMainScreen()
    {
        _isImmortal = false;
        _stateMovement.ResetPlayerRotator();
        transform.position = Vector3.zero;
        _fsm.RunFSM(_stateMenu);
    }

    /// <summary>
    /// Clears both guard flags and enters movement. All input then stays locked until
    /// OnUnlockInputTriggered unlocks it outside the tutorial.
    /// </summary>
    private void OnStartRun()
    {
        _isKilled = false;
        _isInvisible = false;
        FsmTransition(E_FsmTransition.toMovement);
        _stateMovement.currentLock = InputLock.LockAll;
    }
    
    /// <summary>
    /// Pausing is defined only from movement, and resuming only from paused, by the transitions
    /// built in Awake.
    /// </summary>
    private void OnPauseGame(bool isPaused)
    {
        if (isPaused)
        {
            FsmTransition(E_FsmTransition.toPaused);
        }
        else
        {
            FsmTransition(E_FsmTransition.toMovement);
        }
    }
    
    private void OnRevive()
    {
        _isKilled = false;
        Fasade.Instance.fxController.ShakeCamera(ShakeType.Revive);
        Fasade.Instance.fxController.CreatePlayerPuffFx(0);
        Fasade.Instance.fxController.CreatePlayerPuffFx(1);
        // Obstacles within 80 are gone before movement resumes.
        DestroyObstaclesInArea(80);
        FsmTransition(E_FsmTransition.toMovement);
    }
    
    private void Update()
    {
        _fsm.FsmUpdate();
    }

    private void FixedUpdate()
    {
        _fsm.FsmFixedUpdate();
    }
    
    private void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPauseGame -= OnPauseGame;
        GlobalMessenger.OnRevive -= OnRevive;
        GlobalMessenger.OnTeleportStart -= OnTeleportStart;
        GlobalMessenger.OnTeleportMiddle -= OnTeleportMiddle;
        GlobalMessenger.OnTeleportEnd -= OnTeleportEnd;
    }
}
