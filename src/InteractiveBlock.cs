/*
 * Runs one pooled track segment. On setup it puts the prefab the manager gives for each
 * placeholder child into that child, caches every interactive object under the block and the
 * block's starting position, then switches itself off. Activating or deactivating the block passes
 * the call to each cached object, and deactivating also moves the block back to where it started.
 */
using UnityEngine;

public class InteractiveBlock : MonoBehaviour
{
    public InteractiveBlockType type;
    private Vector3 _basePosition;
    public BaseInteractiveObject[] interactiveObjects;

    public void Init(InteractiveManager interactiveManager)
    {
        InteractivePlaceHolder[] placeHolderArray = GetComponentsInChildren<InteractivePlaceHolder>();
        foreach (InteractivePlaceHolder placeHolder in placeHolderArray)
        {
            GameObject go = Instantiate(interactiveManager.GetPrefab(placeHolder.type), placeHolder.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
        }

        // This runs after the placeholders are filled, so the objects from the new prefab
        // instances are included in the cached array.
        interactiveObjects = GetComponentsInChildren<BaseInteractiveObject>();

        _basePosition = transform.position;

        DeactivateBlock();
    }

    
    public void ActivateBlock()
    {
        foreach (BaseInteractiveObject interactiveObject in interactiveObjects)
        {
            interactiveObject.Activate();
        }
    }

    public void DeactivateBlock()
    {
        foreach (BaseInteractiveObject interactiveObject in interactiveObjects)
        {
            interactiveObject.Deactivate();
        }

        // Spawning moves the block along the track, so this puts it back at its pool position
        // before its next use.
        transform.position = _basePosition;
    }
}
