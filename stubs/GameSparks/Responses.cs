// Stand-in for the GameSparks SDK, GameSparks.Api.Responses and GameSparks.Api.Messages: typed
// views over the reply JSON, with the SDK's property names and nullable types.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data)
        {
        }

        public string DisplayName => response.GetString("displayName");
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData data) : base(data)
        {
        }
    }

    public class ConsumeVirtualGoodResponse : GSTypedResponse
    {
        public ConsumeVirtualGoodResponse(GSData data) : base(data)
        {
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data)
        {
        }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data)
        {
        }

        public long? Currency1 => response.GetNumber("currency1");

        public long? Currency2 => response.GetNumber("currency2");

        public GSData Currencies => response.GetGSData("currencies");

        public GSData VirtualGoods => response.GetGSData("virtualGoods");

        public string UserId => response.GetString("userId");
    }

    public class ListVirtualGoodsResponse : GSTypedResponse
    {
        public ListVirtualGoodsResponse(GSData data) : base(data)
        {
        }

        public List<_VirtualGood> VirtualGoods => List("virtualGoods", d => new _VirtualGood(d));

        public class _VirtualGood : GSTypedResponse
        {
            public _VirtualGood(GSData data) : base(data)
            {
            }

            public string Name => response.GetString("name");

            public string ShortCode => response.GetString("shortCode");

            public string Tags => response.GetString("tags");

            public long? Currency1Cost => response.GetNumber("currency1Cost");

            public long? Currency2Cost => response.GetNumber("currency2Cost");

            public GSData CurrencyCosts => response.GetGSData("currencyCosts");
        }
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public ListGameFriendsResponse(GSData data) : base(data)
        {
        }

        public List<_Player> Friends => List("friends", d => new _Player(d));

        public class _Player : GSTypedResponse
        {
            public _Player(GSData data) : base(data)
            {
            }

            public string DisplayName => response.GetString("displayName");

            public string Id => response.GetString("id");

            public GSData ExternalIds => response.GetGSData("externalIds") ?? new GSData();
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData data) : base(data)
        {
        }

        public long? CurrencyConsumed => response.GetNumber("currencyConsumed");

        public long? Currency1Added => response.GetNumber("currency1Added");

        public long? Currency2Added => response.GetNumber("currency2Added");

        public List<_Boughtitem> BoughtItems => List("boughtItems", d => new _Boughtitem(d));

        public class _Boughtitem : GSTypedResponse
        {
            public _Boughtitem(GSData data) : base(data)
            {
            }

            public string ShortCode => response.GetString("shortCode");

            public long? Quantity => response.GetNumber("quantity");
        }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data)
        {
        }

        public List<_LeaderboardData> Data => List("data", d => new _LeaderboardData(d));

        /// <summary>
        /// This stub's entry has no accessors, while the SDK's leaderboard entry offers fields such
        /// as Rank, UserId and UserName.
        /// </summary>
        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data) : base(data)
            {
            }
        }
    }

    public class AroundMeLeaderboardResponse : GSTypedResponse
    {
        public AroundMeLeaderboardResponse(GSData data) : base(data)
        {
        }

        public List<_LeaderboardData> First => List("first", d => new _LeaderboardData(d));

        public List<_LeaderboardData> Data => List("data", d => new _LeaderboardData(d));

        /// <summary>
        /// Only UserId and Rank are readable in this stub, while the SDK's entry also offers fields
        /// such as UserName and When.
        /// </summary>
        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data) : base(data)
            {
            }

            public string UserId => response.GetString("userId");

            public long? Rank => response.GetNumber("rank");
        }
    }
}

namespace GameSparks.Api.Messages
{
    public class NewHighScoreMessage : GSTypedResponse
    {
        public static Action<NewHighScoreMessage> Listener;

        static NewHighScoreMessage()
        {
            // Each engine reset clears the listener in this stub, so it must be set again. The
            // SDK's Listener keeps its handler until the game replaces it.
            UnityEngine.Engine.OnReset += () => Listener = null;
        }

        public NewHighScoreMessage(GSData data) : base(data)
        {
        }

        public _LeaderboardRankDetails RankDetails => new _LeaderboardRankDetails(response.GetGSData("rankDetails"));

        public class _LeaderboardRankDetails : GSTypedResponse
        {
            public _LeaderboardRankDetails(GSData data) : base(data)
            {
            }

            public long? GlobalFrom => response.GetNumber("globalFrom");

            public long? GlobalTo => response.GetNumber("globalTo");
        }
    }
}
