/*
 * When a collider named "B" enters this trigger, the player controller is told to unlock input.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputUnblocker : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "B")
        {
            Fasade.Instance.playerController.OnUnlockInputTriggered();
        }
    }
}
