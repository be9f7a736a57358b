/*
 * Clears any interactive object that enters this trigger: obstacles and environment objects are
 * destroyed, with an explosion sound for environment objects, while coins and items are consumed.
 */
using UnityEngine;

public class BalancerCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        // Colliders without a BaseInteractiveObject component are ignored.
        var enterTarget = other.GetComponent<BaseInteractiveObject>();
        if (enterTarget != null)
        {
            switch (enterTarget.Type)
            {
                case InteractiveObjectType.Obstacle:
                    enterTarget.Destroy();
                    break;
                case InteractiveObjectType.Coin:
                    enterTarget.Consume();
                    break;
                case InteractiveObjectType.Item:
                    enterTarget.Consume();
                    break;
                case InteractiveObjectType.EnviroObject:
                    MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Explosion);
                    enterTarget.Destroy();
                    break;
                default:
                    break;
            }
        }
    }
}
