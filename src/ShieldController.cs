/*
 * Player-triggered shield with a limited stock. Initialize loads the count and shows the button
 * each run. A press, when no shield is active or cooling down, spends one item and runs a timer
 * that drains the icon. When the timer ends, or DeactivateShield is called from elsewhere, the
 * effects go off and a cooldown keeps the button hidden until it ends. Clear resets all of this
 * between runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShieldController : MSingleton<ShieldController>
{
    private UiTimerIcon _icon;

    public List<GameObject> shieldsFx = new List<GameObject>();

    int shields;
    public UI_Panel_InGame gameUI;

    /// <summary>
    /// Together with isInCooldown this gates OnButtonUseShield, so at most one shield runs at a
    /// time.
    /// </summary>
    public bool isActivated;
    public bool isInCooldown;

    public GameObject btnShield;
    public Text shieldText;

    public void Initialize()
    {
        shields = MSingleton<GameData>.Instance.playerInventory.GetItemAmount("_ENERGY_DRINK");
        shieldText.text = shields.ToString();
        btnShield.SetActive(true);
    }

    public void OnButtonUseShield()
    {
        if (isActivated || isInCooldown)
            return;

        if (shields > 0)
        {
            if (_icon == null)
            {
                _icon = gameUI.CreatePowerupIcon("Shield");
            }
            MSingleton<Fasade>.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);
            GsController.ConsumeVirtualGoods("_ENERGY_DRINK", 1);
            // The displayed count is the value ConsumeItemLocally returns, keeping the label in
            // step with the local inventory.
            shields = MSingleton<GameData>.Instance.playerInventory.ConsumeItemLocally("_ENERGY_DRINK", 1);
            shieldText.text = shields.ToString();
            ActivateShield();
        }
        else
        {
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__NO_SHIELDS"));
        }
    }

    /// <summary>
    /// Public and does no stock check, so calling it directly starts a shield without spending an
    /// item.
    /// </summary>
    public void ActivateShield()
    {
        btnShield.SetActive(false);
        MSingleton<MissionManager>.Instance.UpdateMission(MissionType.ActivateShield, 1);
        AnalyticsManager.Event_OnShieldActivated();
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.ActivatePowerup);
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.ActivateShield_A);
        isActivated = true;
        shieldsFx.ForEach(o => o.SetActive(true));
        StopCoroutine("Timer");
        StartCoroutine("Timer", RemoteData.SHIELD_DURATION);
    }


    IEnumerator Timer(float time)
    {
        float elapsedTime = 0;

        while (elapsedTime < time)
        {
            _icon.SetFillAmount(1 - (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        DeactivateShield();
        // Only a timer that runs to its end reaches this mission; a DeactivateShield call from
        // elsewhere stops the timer first.
        MSingleton<MissionManager>.Instance.UpdateMission(MissionType.UseShieldWithoutCrashing, 1);
    }

    public void DeactivateShield()
    {
        // Returns early when no shield is active, so the cooldown starts at most once per
        // activation.
        if (!isActivated)
            return;

        if (_icon)
        {
            Destroy(_icon.gameObject);
        }

        StopCoroutine("Timer");
        shieldsFx.ForEach(o => o.SetActive(false));
        StartCoroutine("CooldownTimer", 5);
        isActivated = false;
    }

    IEnumerator CooldownTimer(float time)
    {
        isInCooldown = true;
        yield return new WaitForSeconds(RemoteData.SHIELD_COOLDOWN);
        isInCooldown = false;
        btnShield.SetActive(true);
    }

    public void Clear()
    {
        if (_icon)
        {
            Destroy(_icon.gameObject);
        }
        isActivated = false;
        isInCooldown = false;
        shieldsFx.ForEach(o => o.SetActive(false));
        // Does not show the button again; Initialize does that at the next run start.
        shields = 0;
        StopCoroutine("Timer");
        StopCoroutine("CooldownTimer");
    }
}
