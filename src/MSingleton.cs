/*
 * One instance per type, reached through Instance. Awake registers the instance; asked before
 * that, Instance looks for an active one in the loaded scenes. Instance is null when none exists,
 * and a destroyed instance counts as none (Unity's null), so a reloaded scene's new instance is
 * found again. Nothing is created on demand and nothing is kept across scene loads.
 */
using UnityEngine;

public abstract class MSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            return _instance;
        }
    }

    public virtual void Awake()
    {
        _instance = this as T;
    }
}
