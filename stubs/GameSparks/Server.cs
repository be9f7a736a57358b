// Stand-in for the GameSparks cloud (the game's server): one player kept in memory for the process,
// seeded from GameSparks/seed.json beside the program (re-read on Engine.OnReset). Each request and
// LogEvent key that GsController sends is answered by plain bookkeeping on that state; an invalid
// request (unknown good or key, not enough currency...) answers with an "error" object.
// Server time is the seed's "clock" plus the engine's real time since start.
// IAP check: a Google Play signature is valid when it is the Base64 SHA-256 of the signed data (as the
// store stand-in signs). A Facebook access token is valid when it is the seeded Facebook account's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.StandIn
{
    public static class GsServer
    {
        public const string GlobalBoard = "_GLOBAL_LEADERBOARD";
        public const string HallOfFameBoard = "_HALL_OF_FAME_LEADERBOARD";
        private const long Day = 24L * 3600 * 1000;

        // The server's whole state (public so that tests can arrange it).
        public static ServerState State;

        private static bool _authenticated;
        private static float _clockBase;
        private static readonly List<JObject> _messages = new List<JObject>();
        private static readonly Dictionary<string, Func<JObject, JObject>> _requests = new Dictionary<string, Func<JObject, JObject>>
        {
            { ".DeviceAuthenticationRequest", DeviceAuthentication },
            { ".FacebookConnectRequest", FacebookConnect },
            { ".ChangeUserDetailsRequest", ChangeUserDetails },
            { ".AccountDetailsRequest", AccountDetails },
            { ".ListVirtualGoodsRequest", ListVirtualGoods },
            { ".ListGameFriendsRequest", ListGameFriends },
            { ".LogEventRequest", LogEvent },
            { ".ConsumeVirtualGoodRequest", ConsumeVirtualGood },
            { ".BuyVirtualGoodsRequest", BuyVirtualGoods },
            { ".SocialLeaderboardDataRequest", SocialLeaderboard },
            { ".AroundMeLeaderboardRequest", AroundMeLeaderboard },
            { ".GooglePlayBuyGoodsRequest", GooglePlayBuyGoods },
            { ".IOSBuyGoodsRequest", IosBuyGoods },
        };
        private static readonly Dictionary<string, Func<JObject, JObject>> _events = new Dictionary<string, Func<JObject, JObject>>
        {
            { "_SESION_RESULT", SessionResult },
            { "CONSUME_CURRENCIES", ConsumeCurrencies },
            { "_ADD_ADDITIONAL_CURRENCY", AddAdditionalCurrency },
            { "CLAIM_BONUS", ClaimBonus },
            { "_CONSUME_MYSTERYBOX", ConsumeMysteryBox },
            { "GET_DAILY_BONUS_DATA", e => DailyBonusData() },
            { "_CLAIM_DAILY_MISSION", ClaimDailyMission },
            { "_UPDATE_MISSION", UpdateMission },
            { "_ON_MISSION_DONE", OnMissionDone },
            { "_GET_NEW_WEEKLY_CHALLENGE", GetNewWeeklyChallenge },
            { "_ON_LOLIPOP_COLLECTED", OnLolipopCollected },
            { "_UPDATE_ACHIEVEMENTS", UpdateAchievements },
            { "_ACHIEVEMENT_DONE", AchievementDone },
            { "_GET_TOURNAMENT", e => new JObject { ["currentTournament"] = TournamentJson(State.currentTournament, false), ["lastTournament"] = TournamentJson(State.lastTournament, true) } },
            { "_FRIEND_REWARDS_GET", FriendRewardsGet },
            { "_FRIEND_REWARDS_CLAIM", FriendRewardsClaim },
        };

        static GsServer()
        {
            Engine.OnReset += Load;
            Load();
        }

        public static void Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "GameSparks", "seed.json");
            State = JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            _authenticated = false;
            _messages.Clear();
            _clockBase = Time.realtimeSinceStartup;
        }

        public static long Now => (long)(DateTime.Parse(State.clock, null, System.Globalization.DateTimeStyles.RoundtripKind) - DateTime.UnixEpoch).TotalMilliseconds
            + (long)((Time.realtimeSinceStartup - _clockBase) * 1000);

        public static long Today => Now / Day;

        private static string NowIso => DateTime.UnixEpoch.AddMilliseconds(Now).ToString("yyyy-MM-ddTHH:mm:ssZ");

        private static PlayerState P => State.player;

        // ----- transport -----

        internal static JObject Handle(JObject request)
        {
            string type = (string)request["@class"];
            string name = type == ".LogEventRequest" ? (string)request["eventKey"] : type;
            JObject reply;
            try
            {
                if (!_requests.TryGetValue(type, out Func<JObject, JObject> handler))
                {
                    throw new Fail("@class", "UNRECOGNISED");
                }
                if (!_authenticated && type != ".DeviceAuthenticationRequest" && type != ".FacebookConnectRequest")
                {
                    throw new Fail("authentication", "NOTAUTHORIZED");
                }
                RollTournament();
                reply = handler(request);
                Debug.Log("[GameSparks] " + name + ": ok");
            }
            catch (Fail fail)
            {
                reply = new JObject { ["error"] = fail.Error };
                Debug.Log("[GameSparks] " + name + ": error " + fail.Error.ToString(Formatting.None));
            }
            // The reply goes back without the @class and requestId fields that the service's
            // responses carry.
            return reply;
        }

        internal static JObject Timeout(JObject request)
        {
            return new JObject { ["error"] = new JObject { ["error"] = "timeout" } };
        }

        internal static void DeliverMessages()
        {
            foreach (JObject message in _messages.ToList())
            {
                int generation = GS.Generation;
                Engine.NextFrame(() =>
                {
                    if (generation == GS.Generation)
                    {
                        NewHighScoreMessage.Listener?.Invoke(new NewHighScoreMessage(new GSData(message)));
                    }
                });
            }
            _messages.Clear();
        }

        private class Fail : Exception
        {
            public readonly JObject Error;

            public Fail(string key, string value)
            {
                Error = new JObject { [key] = value };
            }
        }

        private static long Num(JObject request, string key)
        {
            JToken t = request[key];
            if (t == null || (t.Type != JTokenType.Integer && t.Type != JTokenType.Float))
            {
                throw new Fail(key, "REQUIRED");
            }
            return (long)t;
        }

        private static string Str(JObject request, string key)
        {
            string s = request[key] == null || request[key].Type == JTokenType.Null ? null : (string)request[key];
            if (string.IsNullOrWhiteSpace(s))
            {
                throw new Fail(key, "REQUIRED");
            }
            return s;
        }

        private static long Owned(string shortCode) => P.goods.TryGetValue(shortCode, out long n) ? n : 0;

        private static void AddGood(string shortCode, long n) => P.goods[shortCode] = Owned(shortCode) + n;

        private static JObject Balance(string tokensKey, string coinsKey) => new JObject { [tokensKey] = P.tokens, [coinsKey] = P.coins };

        // ----- authentication and account -----

        private static JObject Authenticated()
        {
            _authenticated = true;
            return new JObject
            {
                ["displayName"] = P.displayName,
                ["userId"] = P.userId,
                ["scriptData"] = new JObject { ["GameConfig"] = State.gameConfig.DeepClone() },
            };
        }

        /// <summary>
        /// Any request signs in the seeded player here, with no device fields read. The service
        /// requires deviceId and deviceOS and finds or creates the player for that device.
        /// </summary>
        private static JObject DeviceAuthentication(JObject r) => Authenticated();

        // Facebook's Graph API is out of reach: the token must be the seeded Facebook account's.
        private static JObject FacebookConnect(JObject r)
        {
            if (Str(r, "accessToken") != State.facebook.accessToken)
            {
                throw new Fail("accessToken", "INVALID");
            }
            string fbId = State.facebook.userId;
            if (P.facebookId != null && P.facebookId != fbId)
            {
                throw new Fail("accessToken", "ACCOUNT_ALREADY_LINKED");
            }
            if (P.facebookId == null && (bool?)r["doNotLinkToCurrentPlayer"] == true)
            {
                throw new Fail("accessToken", "NOT_LINKED");
            }
            P.facebookId = fbId;
            return Authenticated();
        }

        private static JObject ChangeUserDetails(JObject r)
        {
            P.displayName = Str(r, "displayName").Trim();
            if (r["newPassword"] != null)
            {
                P.password = (string)r["newPassword"];
            }
            return new JObject { ["scriptData"] = new JObject() };
        }

        private static JObject AccountDetails(JObject r)
        {
            JObject script = new JObject
            {
                ["MysteryBoxData"] = new JArray(State.mysteryBoxRewards.Select(b => new JObject
                {
                    ["_id"] = new JObject { ["$oid"] = b.id },
                    ["price_code"] = b.price_code,
                    ["amount"] = b.amount,
                    ["groupTag"] = b.groupTag,
                })),
                ["VIDEO_GEM"] = P.claimedBonuses.Contains("VIDEO_GEM"),
                ["FB_LIKE"] = P.claimedBonuses.Contains("FB_LIKE"),
                ["DailyBonusData"] = DailyBonusData(),
                ["AchievementData"] = P.achievements,
                ["missionMultiplayer"] = P.missionMultiplayer,
                ["TopScoreData"] = new JObject { [GlobalBoard] = new JObject { ["_SCORE"] = Score(GlobalBoard) } },
                ["missionStatus"] = JObject.FromObject(P.missionStatus),
            };
            if (P.weeklyChallenge != null)
            {
                script["weeklyChallenge"] = JObject.FromObject(P.weeklyChallenge);
            }
            return new JObject
            {
                ["displayName"] = P.displayName,
                ["userId"] = P.userId,
                ["currency1"] = P.tokens,
                ["currency2"] = P.coins,
                ["currencies"] = JObject.FromObject(P.currencies),
                ["virtualGoods"] = JObject.FromObject(P.goods),
                ["externalIds"] = P.facebookId == null ? new JObject() : new JObject { ["FB"] = P.facebookId },
                ["location"] = new JObject { ["country"] = P.country },
                ["scriptData"] = script,
            };
        }

        private static JObject ListVirtualGoods(JObject r)
        {
            bool includeDisabled = (bool?)r["includeDisabled"] ?? false;
            JArray goods = new JArray();
            foreach (Good g in State.goods.Where(g => includeDisabled || !g.disabled))
            {
                JObject good = new JObject { ["name"] = g.name, ["shortCode"] = g.shortCode, ["tags"] = g.tags, ["type"] = "VGOOD", ["disabled"] = g.disabled };
                if (g.currency1Cost != null)
                {
                    good["currency1Cost"] = g.currency1Cost;
                }
                if (g.currency2Cost != null)
                {
                    good["currency2Cost"] = g.currency2Cost;
                }
                if (g.currencyCosts.Count > 0)
                {
                    good["currencyCosts"] = JObject.FromObject(g.currencyCosts);
                }
                if (g.maxQuantity > 0)
                {
                    good["maxQuantity"] = g.maxQuantity;
                }
                goods.Add(good);
            }
            return new JObject { ["virtualGoods"] = goods };
        }

        // Game friends: seeded players whose Facebook id is among the Facebook account's friends.
        private static List<OtherPlayer> Friends() =>
            P.facebookId == null ? new List<OtherPlayer>() : State.players.Where(o => o.facebookId != null && State.facebook.friends.Contains(o.facebookId)).ToList();

        private static JObject ListGameFriends(JObject r) => new JObject
        {
            ["friends"] = new JArray(Friends().Select(f => new JObject
            {
                ["displayName"] = f.displayName,
                ["id"] = f.userId,
                ["externalIds"] = new JObject { ["FB"] = f.facebookId },
                ["online"] = false,
            })),
        };

        // ----- goods -----

        private static Good FindGood(string shortCode) =>
            State.goods.FirstOrDefault(g => g.shortCode == shortCode) ?? throw new Fail("shortCode", "UNRECOGNISED");

        private static JObject ConsumeVirtualGood(JObject r)
        {
            Good good = FindGood(Str(r, "shortCode"));
            long quantity = Num(r, "quantity");
            if (quantity <= 0)
            {
                throw new Fail("quantity", "INVALID");
            }
            if (Owned(good.shortCode) < quantity)
            {
                throw new Fail("quantity", "INSUFFICIENT_QUANTITY");
            }
            AddGood(good.shortCode, -quantity);
            return new JObject { ["scriptData"] = new JObject() };
        }

        private static JObject BuyVirtualGoods(JObject r)
        {
            Good good = FindGood(Str(r, "shortCode"));
            long quantity = Num(r, "quantity");
            if (quantity <= 0 || good.disabled)
            {
                throw new Fail("quantity", "INVALID");
            }
            if (good.maxQuantity > 0 && Owned(good.shortCode) + quantity > good.maxQuantity)
            {
                throw new Fail("shortCode", "MAX_QUANTITY_REACHED");
            }
            JObject reply = new JObject { ["boughtItems"] = new JArray(new JObject { ["shortCode"] = good.shortCode, ["quantity"] = quantity }) };
            long total;
            if (r["currencyShortCode"] != null)
            {
                string currency = Str(r, "currencyShortCode");
                if (!good.currencyCosts.TryGetValue(currency, out long cost))
                {
                    throw new Fail("currencyShortCode", "INVALID");
                }
                total = cost * quantity;
                long balance = P.currencies.TryGetValue(currency, out long b) ? b : 0;
                if (balance < total)
                {
                    throw new Fail(currency, "INSUFFICIENT_FUNDS");
                }
                P.currencies[currency] = balance - total;
                reply["currencyShortCode"] = currency;
            }
            else
            {
                long type = Num(r, "currencyType");
                long? cost = type == 1 ? good.currency1Cost : type == 2 ? good.currency2Cost : null;
                if (cost == null)
                {
                    throw new Fail("currencyType", "INVALID");
                }
                total = cost.Value * quantity;
                if ((type == 1 ? P.tokens : P.coins) < total)
                {
                    throw new Fail("currency" + type, "INSUFFICIENT_FUNDS");
                }
                if (type == 1)
                {
                    P.tokens -= total;
                }
                else
                {
                    P.coins -= total;
                }
                reply["currencyType"] = type;
            }
            AddGood(good.shortCode, quantity);
            reply["currencyConsumed"] = total;
            reply["scriptData"] = Balance("currentTokens", "currentCoins");
            return reply;
        }

        // Google Play: the signed data is the purchase JSON (productId, orderId or purchaseToken).
        private static JObject GooglePlayBuyGoods(JObject r)
        {
            string signedData = Str(r, "signedData");
            // The service instead verifies the signature against the app's RSA public key from
            // Google Play.
            string expected = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(signedData)));
            if ((string)r["signature"] != expected)
            {
                throw new Fail("verificationError", "INVALID_SIGNATURE");
            }
            JObject purchase = ParseReceipt(signedData);
            return GrantIap((string)purchase["productId"], (string)purchase["orderId"] ?? (string)purchase["purchaseToken"]);
        }

        // iOS: the receipt is the purchase JSON (productId, transactionId).
        private static JObject IosBuyGoods(JObject r)
        {
            // The receipt is read here as plain JSON, while the service sends the Base64 receipt
            // to Apple to verify it.
            JObject purchase = ParseReceipt(Str(r, "receipt"));
            return GrantIap((string)purchase["productId"], (string)purchase["transactionId"]);
        }

        private static JObject ParseReceipt(string json)
        {
            try
            {
                return JObject.Parse(json);
            }
            catch (JsonException)
            {
                throw new Fail("verificationError", "INVALID_RECEIPT");
            }
        }

        private static JObject GrantIap(string productId, string transaction)
        {
            Good good = State.goods.FirstOrDefault(g => g.shortCode == productId && g.iap != null);
            if (good == null || string.IsNullOrEmpty(transaction))
            {
                throw new Fail("verificationError", good == null ? "UNRECOGNISED_PRODUCT" : "INVALID_RECEIPT");
            }
            if (P.iapTransactions.Contains(transaction))
            {
                throw new Fail("verificationError", "DUPLICATE_TRANSACTION");
            }
            if (good.maxQuantity > 0 && Owned(good.shortCode) >= good.maxQuantity)
            {
                throw new Fail("shortCode", "MAX_QUANTITY_REACHED");
            }
            P.iapTransactions.Add(transaction);
            JArray bought = new JArray(new JObject { ["shortCode"] = good.shortCode, ["quantity"] = 1 });
            AddGood(good.shortCode, 1);
            foreach (KeyValuePair<string, long> item in good.iap.goods)
            {
                AddGood(item.Key, item.Value);
                bought.Add(new JObject { ["shortCode"] = item.Key, ["quantity"] = item.Value });
            }
            P.tokens += good.iap.tokens;
            P.coins += good.iap.coins;
            return new JObject
            {
                ["boughtItems"] = bought,
                ["currency1Added"] = good.iap.tokens,
                ["currency2Added"] = good.iap.coins,
                ["scriptData"] = Balance("currentTokens", "currentCoins"),
            };
        }

        // ----- leaderboards -----

        private class Row
        {
            public string userId, userName, country, facebookId, when;
            public long score;
        }

        private static bool IsBoard(string code) =>
            State.leaderboards.Contains(code) || code == State.currentTournament?.leaderboardID || code == State.lastTournament?.leaderboardID;

        private static long Score(string code) => P.scores.TryGetValue(code, out long s) ? s : 0;

        // A board holds the seeded players' scores and the player's row once a score is posted.
        private static List<Row> Board(string code)
        {
            if (!IsBoard(code))
            {
                throw new Fail("leaderboardShortCode", "INVALID");
            }
            List<Row> rows = State.players.Where(o => o.scores.ContainsKey(code)).Select(o => new Row
            {
                userId = o.userId, userName = o.displayName, country = o.country, facebookId = o.facebookId, when = o.when, score = o.scores[code],
            }).ToList();
            if (P.scores.ContainsKey(code))
            {
                rows.Add(new Row
                {
                    userId = P.userId, userName = P.displayName, country = P.country, facebookId = P.facebookId,
                    when = P.scoreDates.TryGetValue(code, out string when) ? when : State.clock, score = Score(code),
                });
            }
            return rows.OrderByDescending(o => o.score).ThenBy(o => o.userId == P.userId ? 1 : 0).ToList();
        }

        private static JObject RowJson(Row row, int rank)
        {
            JObject json = new JObject
            {
                ["userId"] = row.userId, ["userName"] = row.userName, ["country"] = row.country, ["when"] = row.when, ["rank"] = rank, ["_SCORE"] = row.score,
            };
            if (row.facebookId != null)
            {
                json["externalIds"] = new JObject { ["FB"] = row.facebookId };
            }
            return json;
        }

        private static int Rank(string code) => Board(code).FindIndex(o => o.userId == P.userId) + 1;

        private static JObject SocialLeaderboard(JObject r)
        {
            string code = Str(r, "leaderboardShortCode");
            List<string> ids = Friends().Select(f => f.userId).ToList();
            ids.Add(P.userId);
            if (r["friendIds"] is JArray extra)
            {
                ids.AddRange(extra.Select(t => (string)t));
            }
            List<Row> rows = Board(code).Where(o => ids.Contains(o.userId)).Take((int)((long?)r["entryCount"] ?? 50)).ToList();
            return new JObject { ["leaderboardShortCode"] = code, ["data"] = new JArray(rows.Select((o, i) => RowJson(o, i + 1))) };
        }

        private static JObject AroundMeLeaderboard(JObject r)
        {
            string code = Str(r, "leaderboardShortCode");
            List<Row> rows = Board(code);
            int first = (int)((long?)r["includeFirst"] ?? 0);
            int count = Math.Max(1, (int)((long?)r["entryCount"] ?? 50));
            int me = rows.FindIndex(o => o.userId == P.userId);
            int start = Math.Max(0, Math.Min(me - count / 2, rows.Count - count));
            return new JObject
            {
                ["leaderboardShortCode"] = code,
                ["first"] = new JArray(rows.Take(first).Select((o, i) => RowJson(o, i + 1))),
                ["data"] = new JArray(rows.Skip(start).Take(me < 0 ? 0 : count).Select((o, i) => RowJson(o, start + i + 1))),
            };
        }

        // Keeps the player's best; passing others on the global board sends a NewHighScoreMessage.
        private static void PostScore(string code, long score)
        {
            if (score <= Score(code) && P.scores.ContainsKey(code))
            {
                return;
            }
            int from = Rank(code);
            P.scores[code] = Math.Max(score, Score(code));
            P.scoreDates[code] = NowIso;
            int to = Rank(code);
            if (code == GlobalBoard && to < from)
            {
                _messages.Add(new JObject
                {
                    ["@class"] = ".NewHighScoreMessage",
                    ["leaderboardShortCode"] = code,
                    ["rankDetails"] = new JObject { ["globalFrom"] = from, ["globalTo"] = to, ["globalCount"] = Board(code).Count },
                });
            }
        }

        // ----- tournaments -----

        private static void RollTournament()
        {
            Tournament t = State.currentTournament;
            while (t != null && Now >= t.FinishDate)
            {
                t.isFinished = true;
                State.lastTournament = t;
                int week = t.weekID + 1;
                t = new Tournament
                {
                    tournamentID = "T" + week, id = "T" + week, weekID = week, leaderboardID = "_TOURNAMENT_W" + week,
                    createDate = t.FinishDate, originalDurationSec = t.originalDurationSec, award = t.award,
                };
                State.currentTournament = t;
            }
        }

        private static JObject TournamentJson(Tournament t, bool withPlaces)
        {
            if (t == null)
            {
                return null;
            }
            JObject json = JObject.FromObject(t);
            json["finishDate"] = t.FinishDate;
            json["timeToFinishSeconds"] = Math.Max(0, (t.FinishDate - Now) / 1000.0);
            if (withPlaces)
            {
                List<Row> winners = Board(t.leaderboardID).Where(o => o.score > 0).Take(3).ToList();
                string[] places = { "firstPlace", "secondPlace", "thirdPlace" };
                for (int i = 0; i < winners.Count; i++)
                {
                    json[places[i]] = RowJson(winners[i], i + 1);
                }
            }
            return json;
        }

        // ----- events -----

        private static JObject LogEvent(JObject r)
        {
            string key = (string)r["eventKey"];
            if (key == null || !_events.TryGetValue(key, out Func<JObject, JObject> handler))
            {
                throw new Fail("eventKey", "INVALID");
            }
            return new JObject { ["scriptData"] = handler(r) };
        }

        private static JObject SessionResult(JObject e)
        {
            long coins = Num(e, "_Coins");
            long score = Num(e, "_Score");
            long distance = Num(e, "_Distance");
            Num(e, "_SesionTime");
            if (coins < 0 || score < 0 || distance < 0)
            {
                throw new Fail("_SESION_RESULT", "INVALID");
            }
            P.coins += coins;
            P.runs++;
            PostScore(GlobalBoard, score);
            PostScore(HallOfFameBoard, score);
            if (State.currentTournament != null)
            {
                PostScore(State.currentTournament.leaderboardID, score);
            }
            return Balance("TOKENS", "COINS");
        }

        private static JObject ConsumeCurrencies(JObject e)
        {
            long tokens = Num(e, "_TOKENS");
            long coins = Num(e, "_COINS");
            if (tokens < 0 || coins < 0)
            {
                throw new Fail("CONSUME_CURRENCIES", "INVALID");
            }
            if (P.tokens < tokens || P.coins < coins)
            {
                throw new Fail("CONSUME_CURRENCIES", "INSUFFICIENT_FUNDS");
            }
            P.tokens -= tokens;
            P.coins -= coins;
            return Balance("currentTokens", "currentCoins");
        }

        private static JObject AddAdditionalCurrency(JObject e)
        {
            string code = Str(e, "_SHORT_CODE");
            long amount = Num(e, "_AMOUNT");
            if (!P.currencies.ContainsKey(code) || amount <= 0)
            {
                throw new Fail("_SHORT_CODE", "INVALID");
            }
            P.currencies[code] += amount;
            return new JObject { [code] = P.currencies[code] };
        }

        private static JObject ClaimBonus(JObject e)
        {
            string id = Str(e, "BONUS_ID");
            if (!State.bonuses.TryGetValue(id, out Bonus bonus))
            {
                throw new Fail("BONUS_ID", "INVALID");
            }
            if (bonus.once && P.claimedBonuses.Contains(id))
            {
                throw new Fail("BONUS_ID", "ALREADY_CLAIMED");
            }
            if (bonus.needsFacebook && P.facebookId == null)
            {
                throw new Fail("BONUS_ID", "NOT_CONNECTED");
            }
            P.claimedBonuses.Add(id);
            P.tokens += bonus.tokens;
            P.coins += bonus.coins;
            return Balance("TOKENS", "COINS");
        }

        private static JObject ConsumeMysteryBox(JObject e)
        {
            string id = Str(e, "BOX_ID");
            long doubled = Num(e, "IS_DOUBLED");
            MysteryBox box = State.mysteryBoxRewards.FirstOrDefault(b => b.id == id);
            if (box == null || (doubled != 0 && doubled != 1))
            {
                throw new Fail("BOX_ID", "INVALID");
            }
            long amount = box.amount * (1 + doubled);
            JObject added = new JObject { ["ADDED_ENERGY"] = 0, ["ADDED_START_BOOST"] = 0, ["ADDED_SCORE_BOOST"] = 0 };
            switch (box.price_code)
            {
                case "_COIN": P.coins += amount; break;
                case "_TOKEN": P.tokens += amount; break;
                case "_ENERGY_DRINK": AddGood(box.price_code, amount); added["ADDED_ENERGY"] = amount; break;
                case "_START_BOOST": AddGood(box.price_code, amount); added["ADDED_START_BOOST"] = amount; break;
                case "_SCORE_BOOST": AddGood(box.price_code, amount); added["ADDED_SCORE_BOOST"] = amount; break;
                default: throw new Fail("BOX_ID", "INVALID");
            }
            added.Merge(Balance("TOKENS", "COINS"));
            return added;
        }

        // The first read on a new day grants the day's bonus: days in a row grow, or start again at 1.
        private static JObject DailyBonusData()
        {
            long today = Today;
            int toClaim = 0;
            if (P.lastBonusDay != today)
            {
                P.daysInRow = P.lastBonusDay == today - 1 ? P.daysInRow + 1 : 1;
                P.lastBonusDay = today;
                toClaim = 1;
            }
            bool wordDone = P.dailyMissionDay == today || State.dailyWords.Count == 0;
            return new JObject
            {
                ["bonusToClaim"] = toClaim,
                ["daysInRow"] = P.daysInRow,
                ["timeToGetNextBonus"] = (today + 1) * Day - Now,
                ["dailyBonusWord"] = wordDone ? "" : State.dailyWords[(int)(today % State.dailyWords.Count)],
            };
        }

        private static JObject ClaimDailyMission(JObject e)
        {
            if (P.dailyMissionDay == Today)
            {
                throw new Fail("_CLAIM_DAILY_MISSION", "ALREADY_CLAIMED");
            }
            P.dailyMissionDay = Today;
            return new JObject { ["dailyBonusWord"] = "" };
        }

        private static MissionSet CurrentSet(JObject e)
        {
            long id = Num(e, "_MISSION_ID");
            MissionSet set = State.missionSets.FirstOrDefault(s => s.setID == id);
            if (id != P.missionStatus.missionID || set == null)
            {
                throw new Fail("_MISSION_ID", "INVALID");
            }
            return set;
        }

        private static JObject UpdateMission(JObject e)
        {
            MissionSet set = CurrentSet(e);
            for (int i = 0; i < 3; i++)
            {
                P.missionStatus.amounts[i] = (int)Math.Clamp(Num(e, "_Amount" + (i + 1)), 0, set.goals[i]);
            }
            return new JObject { ["missionStatus"] = JObject.FromObject(P.missionStatus) };
        }

        // Moves to the next set (after the last one, to an id with no set: all missions done).
        private static JObject OnMissionDone(JObject e)
        {
            MissionSet set = CurrentSet(e);
            int index = State.missionSets.IndexOf(set);
            P.missionStatus = new MissionStatus
            {
                missionID = index + 1 < State.missionSets.Count ? State.missionSets[index + 1].setID : set.setID + 1,
                amounts = new int[3],
            };
            P.missionMultiplayer += State.missionMultiplierStep;
            return new JObject { ["missionMultiplayer"] = P.missionMultiplayer, ["missionStatus"] = JObject.FromObject(P.missionStatus) };
        }

        private static JObject GetNewWeeklyChallenge(JObject e)
        {
            long week = Num(e, "_WEEK_ID");
            if (State.currentTournament == null || week != State.currentTournament.weekID)
            {
                throw new Fail("_WEEK_ID", "INVALID");
            }
            if (P.weeklyChallenge == null || P.weeklyChallenge.weekID != week)
            {
                P.weeklyChallenge = new WeeklyChallenge { weekID = (int)week, challenge = (JObject)State.weeklyChallenge.DeepClone() };
            }
            return new JObject { ["weeklyChallenge"] = JObject.FromObject(P.weeklyChallenge) };
        }

        private static JObject OnLolipopCollected(JObject e)
        {
            long lolipops = Num(e, "_LOLIPOPS");
            WeeklyChallenge w = P.weeklyChallenge;
            JArray rewards = w?.challenge["rewards"] as JArray;
            if (w == null || w.weekID != Num(e, "_WEEK_ID") || lolipops <= 0 || w.currentLevel >= rewards.Count)
            {
                throw new Fail("_ON_LOLIPOP_COLLECTED", "INVALID");
            }
            JObject reply = new JObject { ["rewardClaimed"] = false, ["addedCoins"] = 0, ["addedTokens"] = 0, ["addedEnergyDrink"] = 0, ["addedStartBoost"] = 0, ["addedScoreBoost"] = 0 };
            w.lolipops += (int)lolipops;
            JToken level = rewards[w.currentLevel];
            if (w.lolipops >= (int)level["goal"])
            {
                long amount = (long)level["prizeAmount"];
                string prize = (string)level["prizeShortCode"];
                switch (prize)
                {
                    case "_COIN": P.coins += amount; reply["addedCoins"] = amount; break;
                    case "_TOKEN": P.tokens += amount; reply["addedTokens"] = amount; break;
                    case "_ENERGY_DRINK": AddGood(prize, amount); reply["addedEnergyDrink"] = amount; break;
                    case "_START_BOOST": AddGood(prize, amount); reply["addedStartBoost"] = amount; break;
                    case "_SCORE_BOOST": AddGood(prize, amount); reply["addedScoreBoost"] = amount; break;
                }
                w.currentLevel++;
                w.lolipops = 0;
                reply["rewardClaimed"] = true;
            }
            reply["weeklyChallenge"] = JObject.FromObject(w);
            reply.Merge(Balance("currentTokens", "currentCoins"));
            return reply;
        }

        private static JObject UpdateAchievements(JObject e)
        {
            P.achievements = Str(e, "_ACHIEVEMENTS_STATUS");
            return new JObject { ["Achievement"] = P.achievements };
        }

        private static JObject AchievementDone(JObject e)
        {
            long reward = Num(e, "_REWARD");
            if (!State.achievementRewards.Contains(reward))
            {
                throw new Fail("_REWARD", "INVALID");
            }
            P.tokens += reward;
            return Balance("TOKENS", "COINS");
        }

        private static JObject FriendRewardsGet(JObject e)
        {
            List<string> ids = (e["_FRIEND_IDS"]?["friends"] as JArray)?.Select(t => (string)t).ToList() ?? throw new Fail("_FRIEND_IDS", "REQUIRED");
            return new JObject
            {
                ["listOfFriendsToReturn"] = new JArray(Friends().Where(f => ids.Contains(f.userId)).Select(f => new JObject
                {
                    ["friendID"] = f.userId,
                    ["numberOfRuns"] = f.runs,
                    ["lastNumberOfRuns"] = P.friendRewardRuns.TryGetValue(f.userId, out long last) ? last : 0,
                })),
            };
        }

        private static JObject FriendRewardsClaim(JObject e)
        {
            OtherPlayer friend = Friends().FirstOrDefault(f => f.userId == Str(e, "_FRIEND_ID")) ?? throw new Fail("_FRIEND_ID", "INVALID");
            long last = P.friendRewardRuns.TryGetValue(friend.userId, out long l) ? l : 0;
            if (friend.runs - last < State.friendReward.runs)
            {
                throw new Fail("_FRIEND_ID", "NOT_READY");
            }
            P.friendRewardRuns[friend.userId] = friend.runs;
            P.tokens += State.friendReward.tokens;
            P.coins += State.friendReward.coins;
            return Balance("TOKENS", "COINS");
        }
    }

    // ----- the state, as seed.json holds it -----

    public class ServerState
    {
        public string clock;
        public JObject gameConfig;
        public PlayerState player;
        public List<Good> goods = new List<Good>();
        public List<MysteryBox> mysteryBoxRewards = new List<MysteryBox>();
        public Dictionary<string, Bonus> bonuses = new Dictionary<string, Bonus>();
        public List<string> dailyWords = new List<string>();
        public List<MissionSet> missionSets = new List<MissionSet>();
        public int missionMultiplierStep;
        public List<long> achievementRewards = new List<long>();
        public JObject weeklyChallenge;
        public List<string> leaderboards = new List<string>();
        public Tournament currentTournament;
        public Tournament lastTournament;
        public FriendReward friendReward;
        public FacebookAccount facebook;
        public List<OtherPlayer> players = new List<OtherPlayer>();
    }

    public class PlayerState
    {
        public string userId, displayName, password, country, facebookId, achievements;
        public long coins, tokens;
        public Dictionary<string, long> currencies = new Dictionary<string, long>();
        public Dictionary<string, long> goods = new Dictionary<string, long>();
        public Dictionary<string, long> scores = new Dictionary<string, long>();
        public Dictionary<string, string> scoreDates = new Dictionary<string, string>();
        public MissionStatus missionStatus;
        public int missionMultiplayer;
        public WeeklyChallenge weeklyChallenge;
        public int daysInRow;
        public long? lastBonusDay, dailyMissionDay;
        public List<string> claimedBonuses = new List<string>();
        public Dictionary<string, long> friendRewardRuns = new Dictionary<string, long>();
        public List<string> iapTransactions = new List<string>();
        public int runs;
    }

    public class Good
    {
        public string shortCode, name, tags;
        public long? currency1Cost, currency2Cost;
        public Dictionary<string, long> currencyCosts = new Dictionary<string, long>();
        public long maxQuantity;
        public bool disabled;
        public IapContents iap;
    }

    public class IapContents
    {
        public long coins, tokens;
        public Dictionary<string, long> goods = new Dictionary<string, long>();
    }

    public class MysteryBox
    {
        public string id, price_code;
        public long amount;
        public int groupTag;
    }

    public class Bonus
    {
        public long coins, tokens;
        public bool once, needsFacebook;
    }

    public class MissionSet
    {
        public int setID;
        public int[] goals = new int[3];
    }

    public class MissionStatus
    {
        public int missionID;
        public int[] amounts = new int[3];
    }

    public class WeeklyChallenge
    {
        public int weekID, currentLevel, lolipops;
        public JObject challenge;
    }

    public class Tournament
    {
        public string tournamentID, id, leaderboardID;
        public int weekID;
        public long createDate;
        public int originalDurationSec;
        public bool isFinished;
        public JObject award;

        [JsonIgnore]
        public long FinishDate => createDate + originalDurationSec * 1000L;
    }

    public class FriendReward
    {
        public long runs, coins, tokens;
    }

    public class FacebookAccount
    {
        public string accessToken, userId;
        public List<string> friends = new List<string>();
    }

    public class OtherPlayer
    {
        public string userId, displayName, country, facebookId, when;
        public long runs;
        public Dictionary<string, long> scores = new Dictionary<string, long>();
    }
}
