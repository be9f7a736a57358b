/*
 * Needs a Button on the same object: OnMouseDownEvent plays the press sound, and each click
 * triggers a selection haptic plus the release sound.
 */
using UnityEngine;

using PribeNex;
using UnityEngine.UI;

public class ButtonFx : MonoBehaviour
{

    void Awake()
    {
        Button b = GetComponent<Button>();

        b.onClick.AddListener(OnClick);

    }


    public void OnMouseDownEvent()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.BtnIn);
    }

    void OnClick()
    {
        PribeNex.HapticManager.Selection();
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.BtnOut);
    }
}
