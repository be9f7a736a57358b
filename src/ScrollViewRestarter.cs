/*
 * Each time the object is enabled, scrolls its ScrollRect to the top, normalized position 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewRestarter : MonoBehaviour
{
    private ScrollRect myScrollRect;

    void OnEnable()
    {
        if (myScrollRect == null)
        {
            myScrollRect = GetComponent<ScrollRect>();
        }

        //hiacked
        myScrollRect.verticalNormalizedPosition = 1.0f;
    }
}
