/*
 * Defines a reusable track block. It spawns one prefab instance under each configured anchor and
 * can move back to the position it had at Start.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpawnPoint
{
    public GameObject prefab;
    public Transform spawnPoint;
}

public class EnviroBlock : MonoBehaviour
{
    private Vector3 _basePosition;
    public List<SpawnPoint> spawnPoints;

    void Start()
    {
        _basePosition = transform.position;
    }

    public void Initialize()
    {
        foreach (var point in spawnPoints)
        {
            // Each instance is parented to its anchor and zeroed locally, so it takes the anchor's
            // exact pose. Every call to Initialize adds fresh copies.
            GameObject obj = Instantiate(point.prefab, point.spawnPoint);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
        }
    }

    public void OnActivated()
    {

    }

    public void ResetParameters()
    {
        transform.position = _basePosition;
    }
}
