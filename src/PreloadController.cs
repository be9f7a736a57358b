/*
 * Restores time scale, forces a garbage collection and loads build scene 1 half a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadController : MonoBehaviour
{
    void Start()
    {
        Time.timeScale = 1.0f;
        System.GC.Collect();
        Invoke("LoadLoginScene", 0.5f);
    }

    void LoadLoginScene()
    {
        SceneManager.LoadScene(1);
    }
}
