// Stand-in for the UnityMainThreadDispatcher community script: work enqueued from any thread is
// started as a coroutine on the dispatcher at its next Update on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutines enqueued from any thread wait in a locked queue; each Update copies and clears it
/// under the lock, then starts every item, while Engine resets drop the cached instance.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;

    private readonly Queue<IEnumerator> _queue = new Queue<IEnumerator>();

    static UnityMainThreadDispatcher()
    {
        Engine.OnReset += delegate { _instance = null; };
    }

    public static UnityMainThreadDispatcher Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<UnityMainThreadDispatcher>();
        }
        if (_instance == null)
        {
            throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added it to your scene.");
        }
        return _instance;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (_queue)
        {
            _queue.Enqueue(action);
        }
    }

    private void Update()
    {
        List<IEnumerator> due;
        lock (_queue)
        {
            due = new List<IEnumerator>(_queue);
            _queue.Clear();
        }
        foreach (IEnumerator action in due)
        {
            StartCoroutine(action);
        }
    }
}
