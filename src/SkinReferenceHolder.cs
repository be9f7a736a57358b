/*
 * Holds references to one skin's animators, renderers and jet object. Init stores the slot, sets a
 * fixed local rotation and starts the eye animation at a random point, so several skins do not
 * play that loop in step. It then announces the skin through the static onSkinCreated.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

using UnityEngine;

public class SkinReferenceHolder : MonoBehaviour
{
    public Animator eyeAnimator;
    public static Action<SkinReferenceHolder> onSkinCreated;
    public int slotID;
    public Animator skinAnimator;
    public Animator shadowAnimator;
    public List<Renderer> skinRenderers = new List<Renderer>();

    public GameObject jetObject;

    private readonly Vector3 _initLocalEuler = new Vector3(-180, -15, -180);

    public void Init(int slotID)
    {
        if (eyeAnimator != null)
        {
            eyeAnimator.Play("Eyes", 0, Random.Range(0.0f, 0.99f));
        }
        this.slotID = slotID;
        transform.localEulerAngles = _initLocalEuler;
        onSkinCreated?.Invoke(this);
    }
}
