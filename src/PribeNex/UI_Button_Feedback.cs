/*
 * Adds haptic and sound feedback to the Button on the same GameObject by attaching OnClick to its
 * onClick event in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PribeNex
{
    public class UI_Button_Feedback : MonoBehaviour
    {
        public bool hapticImpact = true;

        public ImpactFeedback hapticImpactType;
        public bool hapticSelection;

        public bool clickSfxEnabled;
        public Sfx_Single onClickSfx;


        void Start()
        {
            Button button = GetComponent<Button>();
            // Without a Button, it only logs an error and the component gives no feedback.
            if (button == null)
            {
                Debug.LogError("UI_Button_Feedback - there is no Button");
                return;
            }

            button.onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            // Impact and selection can both fire on one click, and the sound plays whether or not
            // haptics are supported.
            if (HapticManager.IsSupported())
            {
                if (hapticImpact)
                {
                    HapticManager.Impact(hapticImpactType);
                }
                if (hapticSelection)
                {
                    HapticManager.Selection();
                }
            }

            if (clickSfxEnabled)
            {
                SoundManager.Instance.PlaySingleSfx(onClickSfx);
            }

        }
    }
}
