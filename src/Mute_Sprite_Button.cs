/*
 * Shows a mute button's sprite from the saved mute state and toggles that state on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mute_Sprite_Button : MonoBehaviour {

        public Image image;

    public Sprite on;
    public Sprite off;
    
    private void Awake()
    {
        Button b = GetComponent<Button>();

        // Without a Button on the same object the click is never hooked up, and the sprite only
        // updates on enable.
        if (b == null)
        {
            Debug.LogError("Mute button - there is no Button");
            return;
        }

        b.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        RefreshButton();
    }

    private void RefreshButton()
    {
        if (SoundManager.IsMuted())
        {
            image.sprite = off;
        }
        else
        {
            image.sprite = on;
        }
    }

    public void OnClick()
    {
        SoundManager.OnOffSounds();
        RefreshButton();
    }


}
