/*
 * Holds one themed world's block pool and moves blocks between an available list and a used list.
 * PutNewBlockAt takes a random available block and positions it. PutBack resets a block and
 * returns it to the pool. Reset returns every used block.
 */
using System.Collections.Generic;
using UnityEngine;
using PribeNex;

[System.Serializable]
public class EnviroWorld
{
    public EnviroWorldType Type;

    public List<EnviroBlock> availablePatterns = new List<EnviroBlock>();

    private List<EnviroBlock> _usedPatterns = new List<EnviroBlock>();

    public void Initialize()
    {
        foreach (var pattern in availablePatterns)
        {
            pattern.Initialize();
        }
    }

    public void PutNewBlockAt(Vector3 pos)
    {
        // Once more than two blocks are in use, the oldest goes back before a new one is taken.
        // This keeps the used list at three blocks after each placement: 3 drops to 2, then rises
        // to 3.
        if (_usedPatterns.Count > 2)
        {
            PutBack(_usedPatterns[0]);
        }

        EnviroBlock block = availablePatterns[UnityEngine.Random.Range(0, availablePatterns.Count)];
        availablePatterns.Remove(block);
        _usedPatterns.Add(block);
        block.OnActivated();
        block.transform.position = pos;
    }

    public void PutBack(EnviroBlock block)
    {
        block.ResetParameters();
        _usedPatterns.Remove(block);
        availablePatterns.Add(block);
    }

    public List<Vector3> GetCuttentSpawnedPositions()
    {
        List<Vector3> ret = new List<Vector3>();

        foreach (var pattern in _usedPatterns)
        {
            ret.Add(pattern.transform.position);
        }

        return ret;
    }

    public void Reset()
    {
        if (_usedPatterns.Count == 0)
            return;

        foreach (var pattern in Helpers.Reverse(_usedPatterns))
        {
            PutBack(pattern);
        }
    }
}
