/*
 * Runs two independent 30-second timers, one for free gems or a box and one for free coins. Each
 * Start method raises its public flag and starts a coroutine. The coroutine waits, clears the
 * flag, then fires the matching callback if anything has subscribed to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cooldown : MSingleton<Cooldown>
{
    public System.Action onGetFreeGemsOrBoxCooldownDone;
    public bool getFreeGemsOrBoxCooldown = false;

    public System.Action onGetFreeCoinsCooldownDone;
    public bool getFreeCoinsCooldown = false;

    public void StartGetFreeGemsCooldown()
    {
        Debug.LogError("StartGetFreeCoinsCooldown");

        getFreeGemsOrBoxCooldown = true;
        StartCoroutine(StartGetFreeGemsCooldownCorutine());
    }

    IEnumerator StartGetFreeGemsCooldownCorutine()
    {
        // WaitForSeconds counts scaled time, so the countdown stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(30);
        getFreeGemsOrBoxCooldown = false;
        onGetFreeGemsOrBoxCooldownDone?.Invoke();
    }

    public void StartGetFreeCoinsCooldown()
    {
        Debug.LogError("StartGetFreeCoinsCooldown");

        getFreeCoinsCooldown = true;
        StartCoroutine(StartGetFreeCoinsCooldownCorutine());
    }

    IEnumerator StartGetFreeCoinsCooldownCorutine()
    {
        yield return new WaitForSeconds(30);
        getFreeCoinsCooldown = false;
        onGetFreeCoinsCooldownDone?.Invoke();
    }
}
