using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

/// <summary>
/// Main request class which will be received to request current or prev tournaments.
/// </summary>
public class GetTournamentResponseData
{
    public bool succes;
    public TournamentData current;
    public TournamentData previous;
}

/// <summary>
/// Tournament awards which will be received
/// within GetTournament Main request.
/// </summary>
[Serializable]
public class TournamentAward
{
    public int coins;
    public int gems;
}

/// <summary>
/// Main data structure of the tournament.
/// This is used to store all data from gamesparks server / database.
/// </summary>
[Serializable]
public class TournamentData
{
    public string tournamentID;
    public int weekID;
    public string leaderboardID;

    public long createDate;
    public DateTime createDateISO;

    public long finishDate;
    public DateTime finishDateISO;

    public int originalDurationSec;
    public bool isFinished;

    public TournamentAward award;

    public double timeToFinishSeconds;

    public string id;

    public LeaderboardEntry firstPlace;
    public LeaderboardEntry secondPlace;
    public LeaderboardEntry thirdPlace;    
}

[Serializable]
public class MysteryBoxReward
{
    public string gsID;
    public string price_code;
    public int amount;
    public int groupTag;
}

[Serializable]
public class ExternalIds
{
    public string FB;
}

[Serializable]
public class LeaderboardEntry
{
    public string userId;

    public int _SCORE;
    public string when;
    public object city;
    public string country;
    public string userName;
    public ExternalIds externalIds;
    public int rank;
}

[Serializable]
public class PruchaseItemResponse
{
    public int currencyConsumed;
    public string currencyType;
    public List<PlayerItem> boughtItems = new List<PlayerItem>();
}

[Serializable]
public class PlayerItem
{

    public string shortCode;
    public int quantity;

    public PlayerItem(string shortCode, int quantity)
    {
        this.shortCode = shortCode;
        this.quantity = quantity;
    }
}
