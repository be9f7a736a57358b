/*
 * When a coin enters this trigger, its Coin component is told to lerp toward the magnet's
 * transform; other objects are ignored.
 */
using System;
using PribeNex;
using UnityEngine;

public class PlayerMagnet : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        var o = other.GetComponent<BaseInteractiveObject>();
        if (o != null && o.Type == InteractiveObjectType.Coin)
        {
            var coin = o.GetComponent<Coin>();
            coin.LerpTo(transform);
        }
    }
}
