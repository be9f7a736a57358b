/*
 * A coin pickup. Activate resets it to the middle of its slot with no rotation. Entering an
 * Activator trigger starts the icon spinning on a repeating invoke. After LerpTo it is pulled
 * toward a target every frame, and collecting it adds one coin, plays a sound and shows an effect
 * before it hides.
 */
using UnityEngine;
using PribeNex;

public class Coin : BaseInteractiveObject
{
    /// <summary>
    /// This speed is static, so one change affects every coin at once.
    /// </summary>
    public static float _currentLerpSpeed = 10;

    private bool _affectedByMagnet;
    private Transform _target;
    private static Vector3 targetOffset = new Vector3(0, 0, .5f);

    public Transform icon;

    public bool animate;

    public override InteractiveObjectType Type
    {
        get { return InteractiveObjectType.Coin; }
        protected set { }
    }

    private Transform tr;

    void Awake()
    {
        tr = transform;
    }

    public void LerpTo(Transform target)
    {
        // The first target is kept until Deactivate clears the flag, so later calls are ignored.
        if (!_affectedByMagnet)
        {
            _target = target;
            _affectedByMagnet = true;
        }
    }

    public override void Activate()
    {
        CancelInvoke("RootateLoop");
        tr.localEulerAngles = Vector3.zero;
        // The magnet pull moves the coin in world space, so the local position is reset to put it
        // back in its slot.
        tr.localPosition = Vector3.zero;
        icon.localEulerAngles = Vector3.zero;
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        CancelInvoke("RootateLoop");
        _affectedByMagnet = false;
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        MSingleton<SoundManager>.Instance.coinSequence.Play(.5f);
        
        MSingleton<Fasade>.Instance.sesionStats.AddCoins(1);
        MSingleton<Fasade>.Instance.fxController.CreateCoinFx(transform.position + Vector3.up * 2f);
        Deactivate();
    }

    public override void Destroy()
    {
    }

    void Update()
    {
        if (_affectedByMagnet)
        {
            // Each frame the coin moves a share of the remaining distance equal to speed times
            // frame time. At 10 and 0.016 s that is 16%, so it slows as it gets near the target.
            tr.position = Vector3.Lerp(tr.position, _target.position + targetOffset, _currentLerpSpeed * Time.smoothDeltaTime);
        }
    }

    void RootateLoop()
    {
        icon.Rotate(0, 360 * Time.deltaTime, 0);
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Activator")
        {
            // The spin repeats every 0.04 s until Activate or Deactivate cancels it.
            InvokeRepeating("RootateLoop", 0, 0.04f);
        }
        else if (other.tag == "Deactivator")
        {
            Deactivate();
        }
    }
}
