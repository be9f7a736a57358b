/*
 * Sets a mute button's label from the saved mute state, optionally through Language.Get, and
 * toggles the state on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mute_Text_Button : MonoBehaviour
{

    public Text label;

    public string on;
    public string off;
    /// <summary>
    /// When true, on and off are passed to Language.Get as keys instead of being shown as they are.
    /// </summary>
    public bool isLocalized;
    
    private void Awake()
    {
        Button b = GetComponent<Button>();

        if (b == null) { Debug.LogError("Mute button - there is no Button"); return; }

        b.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        // Refreshing on enable keeps the label right if the state changed while the button was
        // hidden.
        RefreshButton();
    }

    private void RefreshButton()
    {
        string temp = "";

        if (isLocalized)
        {
            if (SoundManager.IsMuted())
            {
                temp = Language.Get(off);
            }
            else
                temp = Language.Get(on);

            
        }
        else
        {
            if (SoundManager.IsMuted())
            {
                temp = off;
            }
            else
                temp = on;
        }

        label.text = temp;
    }

    public void OnClick()
    {
        SoundManager.OnOffSounds();
        RefreshButton();
    }


}
