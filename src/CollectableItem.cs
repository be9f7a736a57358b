/*
 * A collectible slot that holds several child objects and shows one per activation. It picks a
 * lollipop if a weekly challenge is running and the chance roll succeeds. Otherwise it picks a
 * letter or powerup while the daily word is open, then a mystery box or powerup while no box has
 * been collected this session, and a plain powerup otherwise. Activate, Deactivate, Consume and
 * Destroy are passed to the child it picked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PribeNex;

public class CollectableItem : BaseInteractiveObject
{
    public List<ColectableItemData> items = new List<ColectableItemData>();

    private IInteractiveObject _currentInteractiveObject;

    /// <summary>
    /// A letter and a powerup each have half the chance while the daily word is open.
    /// </summary>
    private static readonly List<CollectableItemType> dailyWordAvailable = new List<CollectableItemType>()
    {
        CollectableItemType.Letter,
        CollectableItemType.Powerup,
    };

    /// <summary>
    /// The list has three powerup entries and one mystery box, so the box is picked one time in
    /// four.
    /// </summary>
    private static readonly List<CollectableItemType> mysteryBoxAvailable = new List<CollectableItemType>()
    {
        CollectableItemType.Powerup,
        CollectableItemType.Powerup,
        CollectableItemType.Powerup,
        CollectableItemType.MysteryBox,
    };

    public override InteractiveObjectType Type
    {
        get { return InteractiveObjectType.Item; }
        protected set { }
    }

    public override void Activate()
    {
        gameObject.SetActive(true);

        CollectableItemType typeToSpawn = CollectableItemType.Powerup;
       
        // roll for new item lolipop
        if (MSingleton<WeeklyChallengeManager>.Instance.isChallengeAvailable && Random.Range(0, 100) < RemoteData.LOLIPOP_CHANCE)
        {
            typeToSpawn = CollectableItemType.Lolipop;
        }
        // roll for new letter
        else if (MSingleton<Fasade>.Instance.sesionStats.isDailyWordAvailable)
        {
            typeToSpawn = dailyWordAvailable[Random.Range(0, dailyWordAvailable.Count)];
        }
        // roll for new mystery box
        else if (MSingleton<Fasade>.Instance.sesionStats.CollectedMysteryBoxesCount() < ConstData.MB_MAX_PER_SESSION)
        {
            typeToSpawn = mysteryBoxAvailable[Random.Range(0, mysteryBoxAvailable.Count)];
        }
        // spawn new powerun
        else
        {
            typeToSpawn = CollectableItemType.Powerup;
        }
         
        // items needs an entry for every type that can be picked. component is null when that
        // entry's object has no IInteractiveObject.
        _currentInteractiveObject = items.SingleOrDefault(o => o.type == typeToSpawn).component;

        if (_currentInteractiveObject != null)
        {
            _currentInteractiveObject.Activate();
        }
        else
        {
            // With no matching child the whole slot hides, so nothing is shown.
            Deactivate();
        }
    }

    public override void Deactivate()
    {
        if (_currentInteractiveObject != null)
        {
            // The child that was picked hides along with the slot, so next time it starts hidden
            // and may be a different type.
            _currentInteractiveObject.Deactivate();
        }

        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.CollectPowerup);

        if (_currentInteractiveObject != null)
        {
            _currentInteractiveObject.Consume();
        }

        Deactivate();
    }

    public override void Destroy()
    {
        if (_currentInteractiveObject != null)
        {
            _currentInteractiveObject.Destroy();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Deactivator")
        {
            Deactivate();
        }
    }
}

[System.Serializable]
public class ColectableItemData
{
    public CollectableItemType type;
    public GameObject reference;

    public IInteractiveObject component
    {
        // Every read calls GetComponent on reference, and nothing is cached.
        get { return reference.GetComponent<IInteractiveObject>(); }
    }
}
