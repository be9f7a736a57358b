/*
 * A portal pickup. Collecting it starts the teleport on the SubwayController, and a Deactivator
 * trigger hides it.
 */
using UnityEngine;

public class CollectablePortal : MonoBehaviour, IInteractiveObject
{
    public void Activate()
    {
        // Moves the portal to X = 0 and keeps its height and distance, so it always appears in the
        // centre lane.
        transform.position = new Vector3(0, transform.position.y, transform.position.z);
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Consume()
    {
        MSingleton<SubwayController>.Instance.StartTeleport();

        Deactivate();
    }

    public void Destroy()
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
