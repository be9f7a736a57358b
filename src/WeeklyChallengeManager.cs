using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using PribeNex;
using UnityEngine;

/// <summary>
/// Controls the Weekly Challenges
/// </summary>
/// <remarks>
/// Script placed on MSingleton(persistent game object)
/// </remarks>
public class WeeklyChallengeManager : MSingleton<WeeklyChallengeManager>
{
    /// <summary>
    /// Once this script is initialized, it will request a new challenge if there is no result downloaded.
    /// </summary>
    private bool _isInitialized = false;

    [HideInInspector]
    public int weekID = -1;

    /// <summary>
    /// Challenge object downloaded from GS
    /// </summary>
	public WeeklyChallengeData currentChallengeStatus;

    public Action onWeeklyChallengeUpdated;
    public Action<string, int> onWeeklyChallengeDone;

    /// <summary>
    /// Returns true if there is an active challenge
    /// </summary>
    /// <remarks>
    /// Only works after a successful gather of a challenge data
    /// </remarks>
    public bool isChallengeAvailable;

    public override void Awake()
    {
        base.Awake();

        GlobalMessenger.OnTournamentDataDownloaded += this.OnTournamentDataDownloaded;
    }

    public void SetCurrentChallengeData(WeeklyChallengeData data)
    {
        this.currentChallengeStatus = data;

        if (this.currentChallengeStatus != null)
        {
            this.isChallengeAvailable = this.currentChallengeStatus.currentLevel < 3; // this challenge has 3 steps, so if we reached level 3(index 2), it is considered done
            if (this.onWeeklyChallengeUpdated != null)
            {
                this.onWeeklyChallengeUpdated();
            }
        }
    }

    private void OnTournamentDataDownloaded(GetTournamentResponseData o)
    {
        if (!o.succes)
        {
            return;
        }

        if (o.current != null)
        {
            if (this.weekID != o.current.weekID)
            {
                this._isInitialized = false;
            }
            this.weekID = o.current.weekID;

            if (!this._isInitialized)
            {
                if (this.currentChallengeStatus == null || this.currentChallengeStatus.weekID != this.weekID)
                {
                    this.RequestNewChallenge();
                }

                this._isInitialized = true;
            }
        }
    }

    private void RequestNewChallenge()
    {
        GsController.GetNewWeeklyChallenge(this.weekID, this.RequestNewChallengeCallback);
    }

    private void RequestNewChallengeCallback(bool succes)
    {
        if (succes)
        {
            Debug.Log("New Weekly Challenge Downloaded");
        }
        else
        {
            this._isInitialized = false;
        }
    }

    public void OnLolipopCollected(int amount)
    {
        if (this.isChallengeAvailable)
        {
            // there is an active challenge
            GsController.OnLolipopCollected(amount, this.weekID, this.OnLolipopCollectedCallback);
        }
    }

    private void OnLolipopCollectedCallback(GSData data)
    {
        if (data == null)
        {
            Debug.LogError("On lolipop collected error");
            return;
        }

        WeeklyChallengeData newData = JsonUtility.FromJson<WeeklyChallengeData>(data.GetGSData("weeklyChallenge").JSON);
        this.SetCurrentChallengeData(newData);

        if (data.GetBoolean("rewardClaimed").GetValueOrDefault(false))
        {
            //add event for GA
            AnalyticsManager.Event_OnWeeklyQuestDone(this.currentChallengeStatus.currentLevel);

            //celebration-
            MSingleton<Fasade>.Instance.fxController.PlayUiComfetti();

            //show modal that says you finished the current lv
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__WEEKLY_QUEST_DONE"));

            string prizeType = "";
            int addedValue = 0;

            List<PlayerItem> items = new List<PlayerItem>();
            if (data.GetNumber("addedCoins").GetValueOrDefault(0) > 0)
            {
                prizeType = "_COIN";
                addedValue = data.GetInt("addedCoins").GetValueOrDefault(0);
            }
            else if (data.GetNumber("addedTokens").GetValueOrDefault(0) > 0)
            {
                prizeType = "_TOKEN";
                addedValue = data.GetInt("addedTokens").GetValueOrDefault(0);
            }
            else if (data.GetNumber("addedEnergyDrink").GetValueOrDefault(0) > 0)
            {
                prizeType = "_ENERGY_DRINK";
                addedValue = data.GetInt("addedEnergyDrink").GetValueOrDefault(0);
                items.Add(new PlayerItem(prizeType, addedValue));
            }
            else if (data.GetNumber("addedStartBoost").GetValueOrDefault(0) > 0)
            {
                prizeType = "_START_BOOST";
                addedValue = data.GetInt("addedStartBoost").GetValueOrDefault(0);
                items.Add(new PlayerItem(prizeType, addedValue));
            }
            else if (data.GetNumber("addedScoreBoost").GetValueOrDefault(0) > 0)
            {
                prizeType = "_SCORE_BOOST";
                addedValue = data.GetInt("addedScoreBoost").GetValueOrDefault(0);
                items.Add(new PlayerItem(prizeType, addedValue));
            }

            //show prize won
            string wonPrizeString = string.Format(Language.Get("__PRIZE" + prizeType), addedValue);

            MSingleton<PopupManager>.Instance.CreateTooltip(wonPrizeString);

            //update the base currencies and add the prizes to the player's inventory(except tokens and coins)
            int currentCoins = data.GetInt("currentCoins").GetValueOrDefault(0);
            int currentTokens = data.GetInt("currentTokens").GetValueOrDefault(0);
            GameData.Instance.currencies.SetBaseCurrencies(currentTokens, currentCoins);

            //"Inventory"
            if (items.Count > 0)
            {
                GameData.Instance.playerInventory.AddPurchasedItems(items);
            }

            if (this.onWeeklyChallengeDone != null)
            {
                this.onWeeklyChallengeDone(prizeType, addedValue);
            }
        }
    }

    /// <summary>
    /// Return the status for the UI display
    /// </summary>
    /// <returns>X / Y string separated of the lolis collected and the remaining of the challenge steps</returns>
    public string GetStatus()
    {
        //      0  /  40
        return this.currentChallengeStatus.lolipops + "/" + this.currentChallengeStatus.challenge.rewards[this.currentChallengeStatus.currentLevel].goal;
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnTournamentDataDownloaded -= this.OnTournamentDataDownloaded;
    }
}

[Serializable]
public class WeeklyChallengeData
{
    public int weekID;
    public int currentLevel;
    public int lolipops;
    public RewardData challenge;
}

[Serializable]
public class RewardData
{
    public List<WeeklyChallenge> rewards = new List<WeeklyChallenge>();
}

[Serializable]
public class WeeklyChallenge
{
    public int goal;
    public string prizeShortCode;
    public int prizeAmount;
}
