/*
 * Signs the player in with the GameSparks backend by device or by Facebook and loads that player's
 * data into the game's singletons. Login runs a chain of callbacks: the server's GameConfig is
 * checked against the app version, a display name is set if needed, account details fill GameData,
 * and the shop catalogue loads last. Only after that last step does the action stored in
 * _onInitDoneCallback run. A failure at any step shows a popup and ends the chain, so the stored
 * action does not run for that attempt. The other static methods each send one request and copy
 * the balances or data the server returns into the matching managers.
 */
using Facebook.Unity;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All server calls are static and asynchronous. The instance is kept across scene loads and
/// receives new-high-score messages.
/// </summary>
public class GsController : MSingleton<GsController>
{
	/// <summary>
	/// Holds the caller's completion action between a connect call and the end of the loading
	/// chain. A later connect call overwrites it, and OnInitDone clears it after one use, so it
	/// runs at most once per completed chain.
	/// </summary>
	private static Action _onInitDoneCallback;

	public static bool IsAvailable => GS.Available;

	/// <summary>
	/// Clears any action left by an earlier instance before the base setup runs.
	/// NewHighScoreMessage.Listener is a static event, so OnDestroy must remove this handler again.
	/// </summary>
	public override void Awake()
	{
		_onInitDoneCallback = null;
		UnityEngine.Object.DontDestroyOnLoad(this);
		base.Awake();
		NewHighScoreMessage.Listener += NewHighScoreMessageHandler;
	}

	/// <summary>
	/// Device login path into the loading chain. It validates the returned config. If the account
	/// has no display name, a popup asks for one and passes the choice to OnNameChosen; otherwise
	/// it loads account details directly.
	/// </summary>
	public static void ConnectUserToGSviaDevice(Action callback)
	{
		_onInitDoneCallback = callback;
		new DeviceAuthenticationRequest().Send(delegate(AuthenticationResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E01));
			}
			else
			{
				// The response script data must carry a GameConfig object, whose JSON is parsed
				// into the local type before validation.
				GameConfig gameConfig = JsonUtility.FromJson<GameConfig>(response.ScriptData.GetGSData("GameConfig").JSON);
				if (ValidateGameConfig(gameConfig))
				{
					// A device account without a display name goes through the name popup before
					// account details are loaded.
					if (string.IsNullOrEmpty(response.DisplayName))
					{
						MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.SetName, new SetNamePopupData(OnNameChosen));
					}
					else
					{
						GetAccountDetails();
					}
				}
			}
		});
	}

	/// <summary>
	/// Facebook login path. It needs GameData.facebookToken to be set beforehand; if it is empty,
	/// an error popup ends this attempt and the stored action is not run.
	/// </summary>
	public static void ConnectUserToGSviaFB(Action callback)
	{
		_onInitDoneCallback = callback;
		string facebookToken = GameData.facebookToken;
		if (string.IsNullOrEmpty(facebookToken))
		{
			MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E02));
		}
		else
		{
			// Does not switch to another existing account, and links the Facebook identity to the
			// current player.
			new FacebookConnectRequest().SetAccessToken(facebookToken).SetSwitchIfPossible(doSwitch: false).SetDoNotLinkToCurrentPlayer(doNotLinkToCurrentPlayer: false)
				.Send(delegate(AuthenticationResponse response)
				{
					if (response.HasErrors)
					{
						MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E03));
					}
					else
					{
						GameConfig gameConfig = JsonUtility.FromJson<GameConfig>(response.ScriptData.GetGSData("GameConfig").JSON);
						if (ValidateGameConfig(gameConfig))
						{
							// Keeps the server display name equal to the Facebook name. When they
							// differ, the name is sent first, and account details load only after
							// that change succeeds.
							if (response.DisplayName != GameData.facebookUserName)
							{
								SetUsername(GameData.facebookUserName, GetAccountDetails);
							}
							else
							{
								GetAccountDetails();
							}
						}
					}
				});
		}
	}

	/// <summary>
	/// onNameChanged runs only on success. On failure only an error popup is shown, so a loading
	/// chain passed in here stops.
	/// </summary>
	public static void SetUsername(string newUserName, Action onNameChanged)
	{
		new ChangeUserDetailsRequest().SetDisplayName(newUserName).Send(delegate(ChangeUserDetailsResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E04));
			}
			else
			{
				onNameChanged?.Invoke();
			}
		});
	}

	/// <summary>
	/// Takes the name chosen in the popup and continues the chain through SetUsername into
	/// GetAccountDetails.
	/// </summary>
	private static void OnNameChosen(string newName)
	{
		SetUsername(newName, GetAccountDetails);
	}

	/// <summary>
	/// Shows the update popup and returns false when Application.version is not in
	/// supportedVersions. Example: version 1.2 with supportedVersions 1.1 and 1.3 is rejected. Only
	/// an accepted config is stored, so on rejection GameData keeps whatever config it had.
	/// </summary>
	private static bool ValidateGameConfig(GameConfig onlineConfig)
	{
		if (!onlineConfig.supportedVersions.Contains(Application.version))
		{
			MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Update, new UpdatePopupData("https://play.google.com/store/apps/details?id=com.JalnoMex.Overspin"));
			return false;
		}
		MSingleton<GameData>.Instance.config = onlineConfig;
		return true;
	}

	/// <summary>
	/// Rebuilds local player state from one account-details response. GameData is reset, then
	/// filled with mystery boxes, bonus flags, daily bonus, achievements, currencies, inventory,
	/// score, mission and weekly challenge. The shop catalogue request then carries the chain on to
	/// OnInitDone.
	/// </summary>
	private static void GetAccountDetails()
	{
		new AccountDetailsRequest().Send(delegate(AccountDetailsResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E05));
			}
			else
			{
				GameData instance = MSingleton<GameData>.Instance;
				// The login state read here decides further down whether friend data is requested.
				instance.isSocial = FB.IsLoggedIn;
				instance.ResetAllData();
				List<MysteryBoxReward> list = new List<MysteryBoxReward>();
				foreach (GSData item in response.ScriptData.GetGSDataList("MysteryBoxData"))
				{
					MysteryBoxReward mysteryBoxReward = JsonUtility.FromJson<MysteryBoxReward>(item.JSON);
					// Each box keeps the server document id (the $oid inside _id), so
					// ConsumeMysteryBoxReward can name the box later.
					mysteryBoxReward.gsID = item.GetGSData("_id").GetString("$oid");
					list.Add(mysteryBoxReward);
				}
				instance.availableRewards = list;
				// Missing flags count as not claimed.
				instance.hasClaimedVideoGemBonus = response.ScriptData.GetBoolean("VIDEO_GEM") ?? false;
				instance.hasClaimedFbLikeBonus = response.ScriptData.GetBoolean("FB_LIKE") ?? false;
				GSData dailyBonusData = response.ScriptData.GetGSData("DailyBonusData");
				// bonusToClaim is an integer flag; only 1 means a bonus is waiting, and a missing
				// value means none. daysInRow defaults to 1 and a missing wait time to zero.
				// Example: 3600000 milliseconds becomes a TimeSpan of one hour.
				bool claimNextBonus = (dailyBonusData.GetInt("bonusToClaim") ?? 0) == 1;
				int daysInRow = dailyBonusData.GetInt("daysInRow") ?? 1;
				long? timeToNextBonus = dailyBonusData.GetNumber("timeToGetNextBonus");
				instance.UpdateDailyBonusData(daysInRow, claimNextBonus, TimeSpan.FromMilliseconds(timeToNextBonus ?? 0));
				string achievementData = response.ScriptData.GetString("AchievementData");
				if (!string.IsNullOrEmpty(achievementData))
				{
					MSingleton<AchievementManager>.Instance.SetAchievementData(achievementData);
				}
				// The friend leaderboard and friend list are only requested for Facebook-logged-in
				// players. Neither result is awaited here.
				if (instance.isSocial)
				{
					GetFriendLeaderBoardData(null);
					// When a non-empty friend list arrives, OnFriendListDownloadedFirstTime
					// requests reward data for those friends.
					FetchGameFriendsFriends(OnFriendListDownloadedFirstTime);
				}
				MSingleton<DailyChallengeManager>.Instance.SetDailyMissionWord(dailyBonusData.GetString("dailyBonusWord"));
				instance.UpdateMissionMultiplayers(response.ScriptData.GetInt("missionMultiplayer") ?? 0);
				// Currency1 is taken as tokens and Currency2 as coins, the same mapping used for
				// shop prices. Missing values become 0, and the long values are narrowed to int.
				int tokens = (int)(response.Currency1 ?? 0);
				int coins = (int)(response.Currency2 ?? 0);
				instance.currencies.SetBaseCurrencies(tokens, coins);
				// Only short codes listed in ADDITIONAL_CURRENCIES are read. Other currencies in
				// the response are ignored, and listed ones missing from it are not set here.
				if (response.Currencies != null)
				{
					foreach (string currency in ConstData.ADDITIONAL_CURRENCIES)
					{
						if (response.Currencies.ContainsKey(currency))
						{
							instance.currencies.SetAdditionalCurrency(currency, (int)(response.Currencies.GetNumber(currency) ?? 0));
						}
					}
				}
				// Sets each owned virtual good to its count from the response, keyed by short
				// code.
				foreach (KeyValuePair<string, object> baseDatum in response.VirtualGoods.BaseData)
				{
					instance.playerInventory.SetItem(baseDatum.Key, Convert.ToInt32(baseDatum.Value));
				}
				// GetLeaderboard matches rows against this stored user id to find the player's own
				// entry.
				GameData.gsUserID = response.UserId;
				GSData topScoreData = response.ScriptData.GetGSData("TopScoreData");
				int score = 0;
				// Total score is the player's entry on the global leaderboard; with no entry there
				// it stays 0.
				if (topScoreData.ContainsKey("_GLOBAL_LEADERBOARD"))
				{
					score = (int)(topScoreData.GetGSData("_GLOBAL_LEADERBOARD").GetNumber("_SCORE") ?? 0);
				}
				MissionStatus newMissionStatus = JsonUtility.FromJson<MissionStatus>(response.ScriptData.GetGSData("missionStatus").JSON);
				MSingleton<MissionManager>.Instance.SetCurrentMissionStatus(newMissionStatus);
				instance.SetTotalScore(score);
				// Continues the chain. The catalogue response, not this method, invokes the init
				// action.
				GetListOfAvailableVirtualGoods();
				GSData weeklyChallengeData = response.ScriptData.GetGSData("weeklyChallenge");
				// A missing weeklyChallenge object clears the current challenge instead of keeping
				// an older one.
				if (weeklyChallengeData == null)
				{
					MSingleton<WeeklyChallengeManager>.Instance.SetCurrentChallengeData(null);
				}
				else
				{
					WeeklyChallengeData data = JsonUtility.FromJson<WeeklyChallengeData>(weeklyChallengeData.JSON);
					MSingleton<WeeklyChallengeManager>.Instance.SetCurrentChallengeData(data);
				}
				// Requested without a callback; the result is still broadcast through
				// GlobalMessenger.
				GetTournamentData(null);
			}
		});
	}

	/// <summary>
	/// Builds the shop from enabled goods only. The tokens price comes from Currency1Cost and the
	/// coins price from Currency2Cost. Of the additional currencies, only the first one in
	/// ADDITIONAL_CURRENCIES order that the good is priced in is kept; a good priced in two of them
	/// records just the earlier one.
	/// </summary>
	private static void GetListOfAvailableVirtualGoods()
	{
		new ListVirtualGoodsRequest().SetIncludeDisabled(includeDisabled: false).Send(delegate(ListVirtualGoodsResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E06));
			}
			else
			{
				foreach (ListVirtualGoodsResponse._VirtualGood virtualGood in response.VirtualGoods)
				{
					ShopInventoryItem shopInventoryItem = new ShopInventoryItem();
					shopInventoryItem.name = virtualGood.Name;
					shopInventoryItem.shortCode = virtualGood.ShortCode;
					shopInventoryItem.tag = virtualGood.Tags;
					shopInventoryItem.coinsPrice = Convert.ToInt32(virtualGood.Currency2Cost);
					shopInventoryItem.tokensPrice = Convert.ToInt32(virtualGood.Currency1Cost);
					if (virtualGood.CurrencyCosts != null)
					{
						foreach (string currency in ConstData.ADDITIONAL_CURRENCIES)
						{
							if (virtualGood.CurrencyCosts.ContainsKey(currency))
							{
								shopInventoryItem.extraCurrencyShortCode = currency;
								shopInventoryItem.extraCurrencyPrice = virtualGood.CurrencyCosts.GetInt(currency) ?? 0;
								break;
							}
						}
					}
					MSingleton<GameData>.Instance.shopInventoy.AddItemToInventory(shopInventoryItem);
				}
				// SkinManager is set up only when an instance exists, and only after the catalogue
				// has been filled.
				if (MSingleton<SkinManager>.Instance != null)
				{
					MSingleton<SkinManager>.Instance.InitializeSkinManager();
				}
				// Successful end of the loading chain.
				OnInitDone();
			}
		});
	}

	/// <summary>
	/// Runs and clears the stored action. With none stored it does nothing, so a repeat call after
	/// completion has no effect.
	/// </summary>
	private static void OnInitDone()
	{
		if (_onInitDoneCallback != null)
		{
			_onInitDoneCallback();
			_onInitDoneCallback = null;
		}
	}

	/// <summary>
	/// Sends the ids of all known friends. The callback is empty because SetFriendsRunData already
	/// stores the result.
	/// </summary>
	private static void OnFriendListDownloadedFirstTime()
	{
		List<string> listOfFriendGsIds = MSingleton<GameData>.Instance.friendManager.GetListOfFriendGsIds();
		FetchFriendRewardsData(listOfFriendGsIds, delegate
		{
		});
	}

	/// <summary>
	/// A friend's Facebook id is read from ExternalIds under FB and is empty when absent. A failed
	/// or empty list leaves the current friends untouched and does not call the callback.
	/// </summary>
	public static void FetchGameFriendsFriends(Action callback = null)
	{
		new ListGameFriendsRequest().SetDurable(doDurable: true).Send(delegate(ListGameFriendsResponse response)
		{
			if (!response.HasErrors)
			{
				List<Friend> list = new List<Friend>();
				foreach (ListGameFriendsResponse._Player friend in response.Friends)
				{
					string fbID = "";
					if (friend.ExternalIds.ContainsKey("FB"))
					{
						fbID = friend.ExternalIds.GetString("FB");
					}
					Friend item = new Friend
					{
						name = friend.DisplayName,
						gsId = friend.Id,
						fbID = fbID
					};
					list.Add(item);
				}
				if (list.Count > 0)
				{
					MSingleton<GameData>.Instance.friendManager.SetFriends(list);
					callback?.Invoke();
				}
			}
		});
	}

	/// <summary>
	/// The ids are sent as a string list under friends inside the _FRIEND_IDS attribute. The
	/// callback gets false on error, or true after the returned list is passed to the friend
	/// manager.
	/// </summary>
	public static void FetchFriendRewardsData(List<string> friendList, Action<bool> callback)
	{
		GSRequestData gSRequestData = new GSRequestData();
		gSRequestData.AddStringList("friends", friendList);
		new LogEventRequest().SetEventKey("_FRIEND_REWARDS_GET").SetEventAttribute("_FRIEND_IDS", gSRequestData).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				callback?.Invoke(false);
				Debug.LogError(response.JSONString);
			}
			else
			{
				MSingleton<GameData>.Instance.friendManager.SetFriendsRunData(response.ScriptData.GetGSDataList("listOfFriendsToReturn"));
				callback?.Invoke(true);
			}
		});
	}

	/// <summary>
	/// On success the server returns new token and coin totals. These replace the local balances
	/// rather than being added to them.
	/// </summary>
	public static void ClaimFriendReward(string friendGsID, Action<bool> callback)
	{
		new LogEventRequest().SetEventKey("_FRIEND_REWARDS_CLAIM").SetEventAttribute("_FRIEND_ID", friendGsID).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				callback?.Invoke(false);
			}
			else
			{
				// Missing totals become 0, and SetBaseCurrencies then applies those zeros.
				int baseTokens = response.ScriptData.GetInt("TOKENS") ?? 0;
				int baseCoins = response.ScriptData.GetInt("COINS") ?? 0;
				MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
				callback?.Invoke(true);
			}
		});
	}

	/// <summary>
	/// Only errors are handled; the local inventory count is not changed here.
	/// </summary>
	public static void ConsumeVirtualGoods(string shortCode, int amount)
	{
		new ConsumeVirtualGoodRequest().SetQuantity(amount).SetShortCode(shortCode).SetDurable(doDurable: true)
			.Send(delegate(ConsumeVirtualGoodResponse response)
			{
				if (response.HasErrors)
				{
					MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E07));
				}
			});
	}

	/// <summary>
	/// currencyType selects the base currency to pay with. The value 2 is treated as coins for the
	/// SpendCoins mission, matching the Currency2-as-coins mapping. New balances come from
	/// currentCoins and currentTokens in the script data.
	/// </summary>
	public static void PurchaseVirtualGoods(string shortCode, int amount, int currencyType, Action callback)
	{
		new BuyVirtualGoodsRequest().SetCurrencyType(currencyType).SetQuantity(amount).SetShortCode(shortCode).Send(delegate(BuyVirtualGoodResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E08));
			}
			else
			{
				MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PurchaseComplete);
				// Bought items are read by parsing the raw response JSON into
				// PruchaseItemResponse, not from the typed response properties.
				PruchaseItemResponse pruchaseItemResponse = JsonUtility.FromJson<PruchaseItemResponse>(response.JSONString);
				MSingleton<GameData>.Instance.playerInventory.AddPurchasedItems(pruchaseItemResponse.boughtItems);
				if (currencyType == 2)
				{
					int coinsSpent = (int)(response.CurrencyConsumed ?? 0);
					if (coinsSpent > 0)
					{
						MSingleton<MissionManager>.Instance.UpdateMission(MissionType.SpendCoins, coinsSpent);
					}
				}
				int baseCoins = response.ScriptData.GetInt("currentCoins") ?? 0;
				int baseTokens = response.ScriptData.GetInt("currentTokens") ?? 0;
				MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
				callback?.Invoke();
				// The confirmation tooltip appears after the caller's callback has run.
				MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ITEM_PURCHASED"));
			}
		});
	}

	/// <summary>
	/// Pays with an additional currency instead of coins or tokens. The balance is updated locally
	/// by subtracting CurrencyConsumed; for example, 50 held and 30 consumed leaves 20.
	/// </summary>
	public static void UnlockUniqueCharacter(string shortCode, int amount, string currencyShortCode, Action callback)
	{
		new BuyVirtualGoodsRequest().SetCurrencyShortCode(currencyShortCode).SetQuantity(amount).SetShortCode(shortCode).Send(delegate(BuyVirtualGoodResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E09));
			}
			else
			{
				PruchaseItemResponse pruchaseItemResponse = JsonUtility.FromJson<PruchaseItemResponse>(response.JSONString);
				MSingleton<GameData>.Instance.playerInventory.AddPurchasedItems(pruchaseItemResponse.boughtItems);
				int additionalCurrency = MSingleton<GameData>.Instance.currencies.GetAdditionalCurrency(currencyShortCode);
				MSingleton<GameData>.Instance.currencies.SetAdditionalCurrency(currencyShortCode, additionalCurrency - (int)(response.CurrencyConsumed ?? 0));
				callback?.Invoke();
			}
		});
	}

	/// <summary>
	/// The server returns the new total under the currency's own short code. That value replaces
	/// the local one and is passed to the callback. Errors are only logged, and the callback is not
	/// called.
	/// </summary>
	public static void AddAdditionalCurrency(string shortCode, int amount, Action<string, int> callback)
	{
		new LogEventRequest().SetEventKey("_ADD_ADDITIONAL_CURRENCY").SetEventAttribute("_SHORT_CODE", shortCode).SetEventAttribute("_AMOUNT", amount)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					Debug.LogError(response.Errors.JSON);
				}
				else
				{
					int currencyAmount = (int)(response.ScriptData.GetNumber(shortCode) ?? 0);
					MSingleton<GameData>.Instance.currencies.SetAdditionalCurrency(shortCode, currencyAmount);
					callback?.Invoke(shortCode, currencyAmount);
				}
			});
	}

	/// <summary>
	/// The mission is credited with the requested coin amount, not an amount reported by the
	/// server, and only when it is above zero.
	/// </summary>
	public static void ConsumeCurrency(int tokensToConsume, int coinsToConsume, Action<bool> callback = null)
	{
		new LogEventRequest().SetEventKey("CONSUME_CURRENCIES").SetEventAttribute("_TOKENS", tokensToConsume).SetEventAttribute("_COINS", coinsToConsume)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E10));
					if (callback != null)
					{
						callback(false);
					}
				}
				else
				{
					if (coinsToConsume > 0)
					{
						MSingleton<MissionManager>.Instance.UpdateMission(MissionType.SpendCoins, coinsToConsume);
					}
					int baseCoins = response.ScriptData.GetInt("currentCoins") ?? 0;
					int baseTokens = response.ScriptData.GetInt("currentTokens") ?? 0;
					MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
					if (callback != null)
					{
						callback(true);
					}
				}
			});
	}

	/// <summary>
	/// Sends the full status JSON. The reply carries data under Achievement, a different key from
	/// the AchievementData read at login, and it replaces local data only when non-empty. Failures
	/// are silent.
	/// </summary>
	public static void UpdateAchievements(string currentStatusJSON)
	{
		new LogEventRequest().SetEventKey("_UPDATE_ACHIEVEMENTS").SetEventAttribute("_ACHIEVEMENTS_STATUS", currentStatusJSON)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (!response.HasErrors)
				{
					string achievementData = response.ScriptData.GetString("Achievement");
					if (!string.IsNullOrEmpty(achievementData))
					{
						MSingleton<AchievementManager>.Instance.SetAchievementData(achievementData);
					}
				}
			});
	}

	/// <summary>
	/// Sends the same CONSUME_CURRENCIES event as ConsumeCurrency with zero tokens. missionID is
	/// only echoed to the callback so the caller knows which mission the result belongs to.
	/// </summary>
	public static void SkipMission(int coinsToConsume, int missionID, Action<bool, int> callback = null)
	{
		new LogEventRequest().SetEventKey("CONSUME_CURRENCIES").SetEventAttribute("_TOKENS", 0).SetEventAttribute("_COINS", coinsToConsume)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E11));
					if (callback != null)
					{
						callback(false, missionID);
					}
				}
				else
				{
					MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PurchaseComplete);
					if (coinsToConsume > 0)
					{
						MSingleton<MissionManager>.Instance.UpdateMission(MissionType.SpendCoins, coinsToConsume);
					}
					int baseCoins = response.ScriptData.GetInt("currentCoins") ?? 0;
					int baseTokens = response.ScriptData.GetInt("currentTokens") ?? 0;
					MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
					if (callback != null)
					{
						callback(true, missionID);
					}
				}
			});
	}

	/// <summary>
	/// Asks for up to 50 global leaderboard entries with an empty friend id list. On error the
	/// callback gets an empty list and social goals stay as they were. On success the entries reach
	/// the callback before GameData builds social goals from them.
	/// </summary>
	public static void GetFriendLeaderBoardData(Action<List<LeaderboardEntry>> callback)
	{
		new SocialLeaderboardDataRequest().SetLeaderboardShortCode("_GLOBAL_LEADERBOARD").SetEntryCount(50L)
			.SetFriendIds(new List<string>())
			.Send(delegate(LeaderboardDataResponse response)
			{
				if (response.HasErrors)
				{
					callback?.Invoke(new List<LeaderboardEntry>());
				}
				else
				{
					List<LeaderboardEntry> list = new List<LeaderboardEntry>();
					foreach (LeaderboardDataResponse._LeaderboardData datum in response.Data)
					{
						list.Add(JsonUtility.FromJson<LeaderboardEntry>(datum.JSONString));
					}
					callback?.Invoke(list);
					MSingleton<GameData>.Instance.SetSocialGoals(list);
				}
			});
	}

	/// <summary>
	/// Merges the top includeFirst rows with the player's own position. If the player is outside
	/// the top rows but present in the around-me data, a rank above includeFirst + aroundMe adds
	/// the whole around-me block, otherwise just the player's row. Example: includeFirst 3,
	/// aroundMe 5, rank 12 adds the block, while rank 6 adds one row.
	/// </summary>
	public static void GetLeaderboard(string shortCode, int includeFirst, int aroundMe, Action<List<LeaderboardEntry>> callback)
	{
		new AroundMeLeaderboardRequest().SetLeaderboardShortCode(shortCode).SetIncludeFirst(includeFirst).SetEntryCount(aroundMe)
			.Send(delegate(AroundMeLeaderboardResponse response)
			{
				if (response.HasErrors)
				{
					callback(new List<LeaderboardEntry>());
				}
				else
				{
					List<LeaderboardEntry> list = new List<LeaderboardEntry>();
					foreach (AroundMeLeaderboardResponse._LeaderboardData first in response.First)
					{
						list.Add(JsonUtility.FromJson<LeaderboardEntry>(first.JSONString));
					}
					if (list.SingleOrDefault(o => o.userId == GameData.gsUserID) == null && response.Data.Any(o => o.UserId == GameData.gsUserID))
					{
						AroundMeLeaderboardResponse._LeaderboardData myData = response.Data.SingleOrDefault(o => o.UserId == GameData.gsUserID);
						if (myData.Rank > includeFirst + aroundMe)
						{
							foreach (AroundMeLeaderboardResponse._LeaderboardData datum in response.Data)
							{
								list.Add(JsonUtility.FromJson<LeaderboardEntry>(datum.JSONString));
							}
						}
						else
						{
							list.Add(JsonUtility.FromJson<LeaderboardEntry>(myData.JSONString));
						}
					}
					// Rows with a zero score are dropped last, after the merge.
					list.RemoveAll(o => o._SCORE == 0);
					callback(list);
				}
			});
	}

	/// <summary>
	/// Reports a finished run. The login state is sent as the strings TRUE or FALSE, and the
	/// returned TOKENS and COINS replace the local balances.
	/// </summary>
	public static void OnSessionDone(int sesionCoins, long sesionScore, int sesionDistance, int sesionTime, int scoreMultiplier, Action callback = null)
	{
		string isSocial = MSingleton<GameData>.Instance.isSocial ? "TRUE" : "FALSE";
		new LogEventRequest().SetEventKey("_SESION_RESULT").SetEventAttribute("_Coins", sesionCoins).SetEventAttribute("_Score", sesionScore).SetEventAttribute("_Distance", sesionDistance)
			.SetEventAttribute("_SesionTime", sesionTime)
			.SetEventAttribute("_IsSocial", isSocial)
			.SetEventAttribute("_ScoreMultiplier", scoreMultiplier)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E12));
				}
				else
				{
					int baseTokens = response.ScriptData.GetInt("TOKENS") ?? 0;
					int baseCoins = response.ScriptData.GetInt("COINS") ?? 0;
					MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
					if (callback != null)
					{
						callback();
					}
				}
			});
	}

	/// <summary>
	/// The server checks the store signature. The purchase is logged to analytics for every
	/// response, including errors, before OnPurchasedIap applies the result.
	/// </summary>
	public static void PurchaseIapGoodsAndroid(string shortCode, string signature, string signedData, Action<bool, string> callback)
	{
		new GooglePlayBuyGoodsRequest().SetSignature(signature).SetSignedData(signedData).Send(delegate(BuyVirtualGoodResponse response)
		{
			AnalyticsManager.LogOnIapPurchasedEvent(shortCode);
			OnPurchasedIap(response, callback);
		});
	}

	public static void PurchaseIapGoodsIos(string shortCode, string receipt, Action<bool, string> callback)
	{
		new IOSBuyGoodsRequest().SetReceipt(receipt).Send(delegate(BuyVirtualGoodResponse response)
		{
			AnalyticsManager.LogOnIapPurchasedEvent(shortCode);
			OnPurchasedIap(response, callback);
		});
	}

	/// <summary>
	/// Unlike the other purchase handlers, this one adds currency to the current balances instead
	/// of replacing them. The callback always runs: with an empty error string on success, or the
	/// error JSON on failure.
	/// </summary>
	private static void OnPurchasedIap(BuyVirtualGoodResponse response, Action<bool, string> callback)
	{
		bool success = false;
		string error = "";
		if (!response.HasErrors)
		{
			success = true;
			foreach (BuyVirtualGoodResponse._Boughtitem boughtItem in response.BoughtItems)
			{
				MSingleton<GameData>.Instance.playerInventory.AddPurchasedItem(new PlayerItem(boughtItem.ShortCode, (int)(boughtItem.Quantity ?? 0)));
			}
			int baseTokens = (int)(response.Currency1Added ?? 0);
			int baseCoins = (int)(response.Currency2Added ?? 0);
			MSingleton<GameData>.Instance.currencies.AddBaseCurrencies(baseTokens, baseCoins);
		}
		else
		{
			Debug.LogError("Purchase error: " + response.Errors.JSON);
			error = response.Errors.JSON;
		}
		callback(success, error);
	}

	/// <summary>
	/// Errors are logged only in debug builds. onSuccess runs only after the new totals are stored.
	/// </summary>
	public static void OnAchievementDone(int reward, Action onSuccess)
	{
		new LogEventRequest().SetEventKey("_ACHIEVEMENT_DONE").SetEventAttribute("_REWARD", reward).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				if (Debug.isDebugBuild)
				{
					Debug.LogError(response.Errors.JSON);
				}
			}
			else
			{
				int baseTokens = response.ScriptData.GetInt("TOKENS") ?? 0;
				int baseCoins = response.ScriptData.GetInt("COINS") ?? 0;
				MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(baseTokens, baseCoins);
				onSuccess?.Invoke();
			}
		});
	}

	/// <summary>
	/// The enum name is sent as the bonus id. The callback gets true exactly when the response has
	/// no errors, and balances change only in that case.
	/// </summary>
	public static void ClaimBonus(BonusCode code, Action<bool> callback = null)
	{
		new LogEventRequest().SetEventKey("CLAIM_BONUS").SetEventAttribute("BONUS_ID", code.ToString()).Send(delegate(LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("Bonus claimed: " + code);
				}
				int tokens = response.ScriptData.GetInt("TOKENS") ?? 0;
				int coins = response.ScriptData.GetInt("COINS") ?? 0;
				MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(tokens, coins);
			}
			callback?.Invoke(!response.HasErrors);
		});
	}

	/// <summary>
	/// isDoubled is passed through unchanged as an int. Positive energy, start boost and score
	/// boost counts become inventory items; for example, ADDED_ENERGY 2 adds two _ENERGY_DRINK.
	/// Errors only show a tooltip.
	/// </summary>
	public static void ConsumeMysteryBoxReward(MysteryBoxReward rewardData, int isDoubled)
	{
		new LogEventRequest().SetEventKey("_CONSUME_MYSTERYBOX").SetEventAttribute("BOX_ID", rewardData.gsID).SetEventAttribute("IS_DOUBLED", isDoubled)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
				}
				else
				{
					int tokens = response.ScriptData.GetInt("TOKENS") ?? 0;
					int coins = response.ScriptData.GetInt("COINS") ?? 0;
					MSingleton<GameData>.Instance.currencies.SetBaseCurrencies(tokens, coins);
					List<PlayerItem> list = new List<PlayerItem>();
					int addedEnergy = response.ScriptData.GetInt("ADDED_ENERGY") ?? 0;
					if (addedEnergy > 0)
					{
						list.Add(new PlayerItem("_ENERGY_DRINK", addedEnergy));
					}
					int addedStartBoost = response.ScriptData.GetInt("ADDED_START_BOOST") ?? 0;
					if (addedStartBoost > 0)
					{
						list.Add(new PlayerItem("_START_BOOST", addedStartBoost));
					}
					int addedScoreBoost = response.ScriptData.GetInt("ADDED_SCORE_BOOST") ?? 0;
					if (addedScoreBoost > 0)
					{
						list.Add(new PlayerItem("_SCORE_BOOST", addedScoreBoost));
					}
					if (list.Count > 0)
					{
						MSingleton<GameData>.Instance.playerInventory.AddPurchasedItems(list);
					}
				}
			});
	}

	/// <summary>
	/// Parses the daily bonus the same way as at login, but reads the fields from the top level of
	/// the script data instead of a DailyBonusData object.
	/// </summary>
	public static void CheckDailyBonus(Action callback)
	{
		new LogEventRequest().SetEventKey("GET_DAILY_BONUS_DATA").Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E13));
			}
			else
			{
				bool claimNextBonus = (response.ScriptData.GetInt("bonusToClaim") ?? 0) == 1;
				int daysInRow = response.ScriptData.GetInt("daysInRow") ?? 1;
				long? timeToNextBonus = response.ScriptData.GetNumber("timeToGetNextBonus");
				MSingleton<GameData>.Instance.UpdateDailyBonusData(daysInRow, claimNextBonus, TimeSpan.FromMilliseconds(timeToNextBonus ?? 0));
				MSingleton<DailyChallengeManager>.Instance.SetDailyMissionWord(response.ScriptData.GetString("dailyBonusWord"));
				callback?.Invoke();
			}
		});
	}

	/// <summary>
	/// The result is always broadcast through GlobalMessenger and then passed to the callback if
	/// one is given; succes is false on error. The previous tournament is kept only when it has a
	/// firstPlace entry.
	/// </summary>
	public static void GetTournamentData(Action<GetTournamentResponseData> callback)
	{
		new LogEventRequest().SetEventKey("_GET_TOURNAMENT").Send(delegate(LogEventResponse response)
		{
			GetTournamentResponseData getTournamentResponseData = new GetTournamentResponseData();
			if (response.HasErrors)
			{
				Debug.LogError(response.Errors.JSON);
				getTournamentResponseData.succes = false;
			}
			else
			{
				getTournamentResponseData.succes = true;
				GSData currentTournament = response.ScriptData.GetGSData("currentTournament");
				if (currentTournament != null)
				{
					getTournamentResponseData.current = JsonUtility.FromJson<TournamentData>(currentTournament.JSON);
				}
				else
				{
					getTournamentResponseData.current = null;
				}
				GSData lastTournament = response.ScriptData.GetGSData("lastTournament");
				if (lastTournament != null && lastTournament.GetGSData("firstPlace") != null)
				{
					getTournamentResponseData.previous = JsonUtility.FromJson<TournamentData>(lastTournament.JSON);
				}
				else
				{
					getTournamentResponseData.previous = null;
				}
			}
			GlobalMessenger.OnTournamentDataDownloaded(getTournamentResponseData);
			if (callback != null)
			{
				callback(getTournamentResponseData);
			}
		});
	}

	/// <summary>
	/// Needs amounts to hold at least three values, which are sent as _Amount1 to _Amount3. Errors
	/// are only logged.
	/// </summary>
	public static void UpdateMission(MissionStatus newMissionStatus)
	{
		new LogEventRequest().SetEventKey("_UPDATE_MISSION").SetEventAttribute("_MISSION_ID", newMissionStatus.missionID).SetEventAttribute("_Amount1", newMissionStatus.amounts[0])
			.SetEventAttribute("_Amount2", newMissionStatus.amounts[1])
			.SetEventAttribute("_Amount3", newMissionStatus.amounts[2])
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					Debug.LogError(response.Errors.JSON);
				}
			});
	}

	/// <summary>
	/// The returned multiplier and mission status replace the local ones.
	/// </summary>
	public static void OnMissionDone(int missionID)
	{
		new LogEventRequest().SetEventKey("_ON_MISSION_DONE").SetEventAttribute("_MISSION_ID", missionID).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				Debug.LogError(response.Errors.JSON);
			}
			else
			{
				int missionMultiplayers = response.ScriptData.GetInt("missionMultiplayer") ?? 0;
				MissionStatus newMissionStatus = JsonUtility.FromJson<MissionStatus>(response.ScriptData.GetGSData("missionStatus").JSON);
				MSingleton<GameData>.Instance.UpdateMissionMultiplayers(missionMultiplayers);
				MSingleton<MissionManager>.Instance.SetCurrentMissionStatus(newMissionStatus);
			}
		});
	}

	/// <summary>
	/// The callback runs only on success; no local state is changed here.
	/// </summary>
	public static void ClaimDailyMission(Action callback)
	{
		new LogEventRequest().SetEventKey("_CLAIM_DAILY_MISSION").SetDurable(doDurable: true).Send(delegate(LogEventResponse response)
		{
			if (response.HasErrors)
			{
				MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Error, new ErrorPopupData(ErrorCode.E14));
			}
			else
			{
				callback?.Invoke();
			}
		});
	}

	public static void DisconnectFromServer()
	{
		GS.Disconnect();
	}

	/// <summary>
	/// A success response must carry a weeklyChallenge object. The parsed data replaces the current
	/// challenge before callback(true) runs.
	/// </summary>
	public static void GetNewWeeklyChallenge(int weekID, Action<bool> callback)
	{
		new LogEventRequest().SetEventKey("_GET_NEW_WEEKLY_CHALLENGE").SetEventAttribute("_WEEK_ID", weekID).SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					Debug.LogError(response.Errors.JSON);
					callback(false);
				}
				else
				{
					WeeklyChallengeData data = JsonUtility.FromJson<WeeklyChallengeData>(response.ScriptData.GetGSData("weeklyChallenge").JSON);
					MSingleton<WeeklyChallengeManager>.Instance.SetCurrentChallengeData(data);
					callback(true);
				}
			});
	}

	/// <summary>
	/// Passes the raw script data to the callback, or null on error, and leaves its meaning to the
	/// caller.
	/// </summary>
	public static void OnLolipopCollected(int lolipopsCollected, int weekID, Action<GSData> callback)
	{
		new LogEventRequest().SetEventKey("_ON_LOLIPOP_COLLECTED").SetEventAttribute("_LOLIPOPS", lolipopsCollected).SetEventAttribute("_WEEK_ID", weekID)
			.SetDurable(doDurable: true)
			.Send(delegate(LogEventResponse response)
			{
				if (response.HasErrors)
				{
					Debug.LogError(response.Errors.JSON);
					callback(null);
				}
				else
				{
					callback(response.ScriptData);
				}
			});
	}

	/// <summary>
	/// Shows a popup only when both global ranks are known and the player moved up to a smaller
	/// rank number. Example: moving from 40 to 35 reports rank 35 and 5 players passed.
	/// </summary>
	private void NewHighScoreMessageHandler(NewHighScoreMessage message)
	{
		int rankFrom = (int)(message.RankDetails.GlobalFrom ?? -1);
		int rankTo = (int)(message.RankDetails.GlobalTo ?? -1);
		if (rankFrom != -1 && rankTo != -1 && rankTo < rankFrom)
		{
			int overPassedPlayers = rankFrom - rankTo;
			MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.Msg_NewHighscore, new MessagePopup_NewHighscoreData(rankTo, overPassedPlayers));
		}
	}

	/// <summary>
	/// Removes the static-event handler so it does not outlive this instance, and drops any pending
	/// init action.
	/// </summary>
	private void OnDestroy()
	{
		NewHighScoreMessage.Listener -= NewHighScoreMessageHandler;
		_onInitDoneCallback = null;
	}
}
