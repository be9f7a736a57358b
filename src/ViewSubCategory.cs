/*
 * A tab-like button paired with a content object. Show disables the button, replays its Animator's
 * Disabled state from the start and shows the content. Hide re-enables the button and hides the
 * content. The Button is fetched on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewSubCategory : MonoBehaviour
{
    public string id;
    public GameObject content;

    Button _button;

    public void Show() {
        if (_button == null) {
            _button = GetComponent<Button>();
        }
        _button.interactable = false;
        _button.GetComponent<Animator>().Play("Disabled", 0, 0f);
        content.SetActive(true);
    }

    public void Hide() {
        if (_button == null) {
            _button = GetComponent<Button>();
        }
        _button.interactable = true;
        content.SetActive(false);
    }
    
}
