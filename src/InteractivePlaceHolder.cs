/*
 * Marks a spot in a block where InteractiveBlock.Init creates the prefab for the chosen type. In
 * the scene view it draws a wire box whose colour and size depend on that type, so block layouts
 * are visible while editing.
 */
using UnityEngine;

public class InteractivePlaceHolder : MonoBehaviour
{
    public PlaceHolderType type;

    void OnDrawGizmos()
    {
        // The local-to-world matrix makes each box follow the placeholder's position, rotation and
        // scale, so the boxes can be drawn at the origin.
        Gizmos.matrix = transform.localToWorldMatrix;

        switch (type)
        {
            case PlaceHolderType.Coin:

                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(1, 1, 1));

                break;

            case PlaceHolderType.Collectable_Item:

                Gizmos.color = Color.blue;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(1, 1, 1));

                break;
            
            case PlaceHolderType.UniqueItem:

                Gizmos.color = Color.magenta;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(1, 1, 1));

                break;

            case PlaceHolderType.Pattern_1x1:

                Gizmos.color = Color.red;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(2, 5, 2));

                break;

            case PlaceHolderType.Rocket:

                Gizmos.color = Color.cyan;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(2, 5, 2));

                break;

            case PlaceHolderType.Pattern_1x2:

                Gizmos.color = Color.red;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(4, 5, 2));

                break;

            case PlaceHolderType.Pattern_1x2_Dynamic:

                Gizmos.color = Color.red;
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(4, 5, 2));
                // This type draws a second, smaller box inside the first, so it looks different
                // from a plain Pattern_1x2 of the same colour.
                Gizmos.DrawWireCube(Vector3.zero, new Vector3(3.5f, 5 , 1.5f));

                break;
        }
    }
}
