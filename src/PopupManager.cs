/*
 * Creates the popups under its own transform: a popup prefab chosen by its BasePopup.Type, a
 * waiting screen that stays until the returned action closes it, and tooltips that go away by
 * themselves after tooltipTime seconds of real time. currentPopups counts the open popups
 * (not waiting screens or tooltips); a popup reports back through OnPopupHided when its Hide
 * animation is done, and is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MSingleton<PopupManager>
{
    public List<BasePopup> popupPrefabs = new List<BasePopup>();
    public GameObject waitingPopupPrefab;
    public GameObject tooltipPrefab;
    public float tooltipTime = 2f;

    public int currentPopups;

    public void CreatePopup<T>(PribeNex.PopupType type, T data)
    {
        BasePopup prefab = popupPrefabs.FirstOrDefault(o => o != null && o.Type == type);

        if (prefab == null)
        {
            Debug.LogError("Popup " + type + " doesn't exist!");
            return;
        }

        BasePopup popup = Instantiate(prefab, transform);
        currentPopups++;
        popup.Init<T>(data, this);
    }

    /// <summary>
    /// Shows a waiting screen; its label shows the text only when hideText is false.
    /// Returns the action that closes it (safe to call more than once).
    /// </summary>
    public Action CreateWaitingPopup(string text = "", bool hideText = true)
    {
        GameObject waitingPopup = Instantiate(waitingPopupPrefab, transform);
        Text label = waitingPopup.GetComponentInChildren<Text>();

        if (label != null)
        {
            label.text = hideText ? string.Empty : text;
        }

        return () =>
        {
            if (waitingPopup != null)
            {
                Destroy(waitingPopup);
            }
        };
    }

    public void CreateTooltip(string text)
    {
        GameObject tooltip = Instantiate(tooltipPrefab, transform);
        Text label = tooltip.GetComponentInChildren<Text>();

        if (label != null)
        {
            label.text = text;
        }

        StartCoroutine(DestroyTooltipDelayed(tooltip));
    }

    private IEnumerator DestroyTooltipDelayed(GameObject tooltip)
    {
        yield return new WaitForSecondsRealtime(tooltipTime);

        if (tooltip != null)
        {
            Destroy(tooltip);
        }
    }

    public void OnPopupHided(BasePopup popup)
    {
        currentPopups = Mathf.Max(0, currentPopups - 1);
        Destroy(popup.gameObject);
    }
}
