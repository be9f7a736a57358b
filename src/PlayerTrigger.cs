/*
 * Reports each interactive object entering this trigger to the controller, tagged with this
 * trigger's playerId.
 */
using PribeNex;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    public PlayerController playerController;
    public int playerId;
    
    private void OnTriggerEnter(Collider other)
    {
        var o = other.GetComponent<BaseInteractiveObject>();
        if (o != null)
        {
            playerController.OnObjectTriggered(o, playerId);
        }
    }
}
