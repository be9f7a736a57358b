/*
 * Base for animated popups: Init starts the show animations of groupsToAnimate, HidePopup plays
 * the Hide state, and OnHided runs the stored callback, then reports to the PopupManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public abstract class BasePopup : MonoBehaviour
{
    private Action _finalAction;

    public List<Animator> groupsToAnimate = new List<Animator>();
    protected bool isShowed;
    private Animator _animator;
    private PopupManager _popupManager;

    public PribeNex.PopupType Type;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public virtual void Init<T>(T initData, PopupManager popupManager)
    {
        _popupManager = popupManager;

        StartCoroutine("AnimateCanvases");
    }
 
    public virtual void HidePopup(Action finaly)
    {
        _finalAction = finaly;
        isShowed = false;
        _animator.Play("Hide");
    }

    public void HidePopup()
    {
        HidePopup(null);
    }

    public virtual void OnShowed()
    {
        isShowed = true;
    }

    IEnumerator AnimateCanvases()
    {
        // Groups start 0.1 s apart in real time, so three groups show at 0, 0.1 and 0.2 s;
        // uninitialized ones are skipped but still take their slot.
        foreach (var c in groupsToAnimate)
        {
            if (c.isInitialized)
            {
                c.Play("Show", 0, 0f);
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public void OnHided()
    {
        if (this._finalAction != null)
        {
            this._finalAction();
        }
        // Init must run before this, since it is the only place _popupManager is set.
        _popupManager.OnPopupHided(this);
    }



}
