/*
 * A pickup for a piece of a unique skin. On activation it asks for a random unique skin code and
 * shows that code's icon. Collecting it adds one piece of that skin to the session stats, with a
 * sound and an effect.
 */
using UnityEngine;
using PribeNex;

public class CollectableUniqueItem : BaseInteractiveObject
{
    public SpriteRenderer sprite;

    public override InteractiveObjectType Type
    {
        get { return InteractiveObjectType.Item; }
        protected set { }
    }

    private string _itemID;
    
    public override void Activate()
    {
        _itemID = MSingleton<SkinManager>.Instance.GetRandomUniqueSkinCurrencyShortcode();
        // With no skin code available the pickup stays hidden and _itemID stays null, so nothing
        // can be collected from this slot.
        if (_itemID == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        sprite.sprite = MSingleton<GameData>.Instance.GetIcon(_itemID);
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.CollectPowerup);
        
        MSingleton<Fasade>.Instance.fxController.CreateCollectPowerupFx(transform.position + Vector3.up * 2);

        // Adds one piece for the code chosen at activation, so the piece matches the icon that was
        // shown.
        MSingleton<Fasade>.Instance.sesionStats.OnUniqueSkinPartCollected(_itemID, 1);
        
        Deactivate();
    }

    public override void Destroy()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Deactivator")
        {
            Deactivate();
        }
    }
}
