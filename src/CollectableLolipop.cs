/*
 * A lollipop pickup. Collecting it adds one lollipop to the session stats and shows a collect
 * effect before it hides.
 */
using UnityEngine;

public class CollectableLolipop : MonoBehaviour, IInteractiveObject
{
    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Consume()
    {
        MSingleton<Fasade>.Instance.sesionStats.OnLolipopCollected(1);
        MSingleton<Fasade>.Instance.fxController.CreateCollectPowerupFx(transform.position + Vector3.up * 2);
        Deactivate();
    }

    public void Destroy()
    {

    }
}
