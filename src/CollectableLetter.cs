/*
 * A letter pickup for the daily word. On activation it asks the session stats for the next letter
 * and shows it. Collecting it reports that letter, plays an effect and hides the letter.
 */
using UnityEngine;

public class CollectableLetter : MonoBehaviour, IInteractiveObject
{
    public string currentLetter = "";
    public TextMesh textMesh;

    public void Activate()
    {
        currentLetter = MSingleton<Fasade>.Instance.sesionStats.GetNextLetter();
        // If no letter is left to give, the pickup stays hidden.
        if (string.IsNullOrEmpty(currentLetter))
        {
            Deactivate();
        }
        else
        {
            textMesh.text = currentLetter;
            gameObject.SetActive(true);
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Consume()
    {
        MSingleton<Fasade>.Instance.sesionStats.OnLetterCollected(currentLetter);
        MSingleton<Fasade>.Instance.fxController.CreateCollectMysteryBoxFx(transform.position + Vector3.up * 2);
        Deactivate();
    }

    public void Destroy()
    {
        
    }
}
