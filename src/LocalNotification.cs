/*
 * Declares Unity's start, quit and pause callbacks, all with empty bodies.
 */
using System.Timers;
using UnityEngine;
public class LocalNotification : MonoBehaviour
{

    void Start ()
    {
    }

    void OnApplicationQuit()
    {
    }
    void OnApplicationPause(bool pause)
    {
    }
}
