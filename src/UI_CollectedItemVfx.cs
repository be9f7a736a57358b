/*
 * Shows a collected item's icon and text by replaying the Show animation from its start, and does
 * nothing before the animator initializes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CollectedItemVfx : MSingleton<UI_CollectedItemVfx>
{
    public Image image;
    public Text label;
    public Animator anim;

    public void Show(Sprite icon, string text)
    {
        if (anim.isInitialized == false)
        {
            return;
        }
        image.sprite = icon;
        label.text = text;
        anim.Play("Show", 0, 0.0f);
    }
}
