/*
 * An obstacle that shows one random skin from its list each time it is activated. A dynamic
 * obstacle starts its skin's Activate animation 1.6 s after entering an Activator trigger. Destroy
 * creates an effect at its effect slot and then hides it like Deactivate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PribeNex;

public class Obstacle : BaseInteractiveObject 
{
    public List<GameObject> skins = new List<GameObject>();
    public Transform onDestroyFxSlot;

    private GameObject _currentSkin;

    public bool isDynamic;

    public override InteractiveObjectType Type
    {
        get { return InteractiveObjectType.Obstacle; }
        protected set { }
    }

	void OnTriggerEnter(Collider other)
	{
        // Static obstacles ignore triggers, so only dynamic ones animate.
        if (!isDynamic) return;

		if (other.tag == "Activator")
		{
            CancelInvoke("ActivateDelayed");
            // Both ends of the range are 1.6, so the delay is always 1.6 s. Any earlier pending
            // call is cancelled first, so only one animation start is queued.
            Invoke("ActivateDelayed", Random.Range(1.6f, 1.6f));
        }
 
	}

    void ActivateDelayed()
    {
        if (_currentSkin)
        {
            // Plays Activate on layer 0 from time 0, so the animation restarts from its first
            // frame even if it ran before.
            _currentSkin.GetComponent<Animator>().Play("Activate", 0, 0);
        }
    }

    public override void Activate()
    {
        gameObject.SetActive(true);

        if (_currentSkin != null)
        {
            // The earlier skin is hidden before a new one is picked, so only one skin is ever
            // shown.
            _currentSkin.SetActive(false);
        }

        if (skins.Count > 0)
        {
            _currentSkin = skins[Random.Range(0, skins.Count)];
            _currentSkin.SetActive(true);
        }
    }

    public override void Deactivate()
    {
        if (_currentSkin != null)
        {
            // Any queued animation start is cancelled with the skin, so it cannot play after the
            // obstacle is recycled.
            CancelInvoke("ActivateDelayed");

            _currentSkin.SetActive(false);
            _currentSkin = null;
        }
        
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        // not needed at the moment
    }

    public override void Destroy()
    {
        // The effect is created at the slot's position before Deactivate hides the obstacle.
        MSingleton<Fasade>.Instance.fxController.CreateOnDestroyFx(onDestroyFxSlot.position);
        Deactivate();
    }
}
