/*
 * A mystery box pickup. Collecting it records the box in the session stats and shows a collect
 * effect before it hides.
 */
using UnityEngine;

public class MysteryBox : MonoBehaviour, IInteractiveObject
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
        MSingleton<Fasade>.Instance.sesionStats.OnMysteryBoxCollected();
        MSingleton<Fasade>.Instance.fxController.CreateCollectMysteryBoxFx(transform.position + Vector3.up * 2);
        Deactivate();
    }

    public void Destroy()
    {

    }
}
