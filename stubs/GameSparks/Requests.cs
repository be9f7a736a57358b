// Stand-in for the GameSparks SDK, GameSparks.Api.Requests: the requests GsController sends, with
// the SDK's setters (parameter names as the SDK names them). Each builds the request's JSON.
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest", d => new AuthenticationResponse(d))
        {
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base(".FacebookConnectRequest", d => new AuthenticationResponse(d))
        {
        }

        public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);

        public FacebookConnectRequest SetSwitchIfPossible(bool doSwitch) => Set("switchIfPossible", doSwitch);

        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLinkToCurrentPlayer) => Set("doNotLinkToCurrentPlayer", doNotLinkToCurrentPlayer);
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base(".ChangeUserDetailsRequest", d => new ChangeUserDetailsResponse(d))
        {
        }

        public ChangeUserDetailsRequest SetNewPassword(string newPassword) => Set("newPassword", newPassword);

        public ChangeUserDetailsRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base(".AccountDetailsRequest", d => new AccountDetailsResponse(d))
        {
        }
    }

    public class ListVirtualGoodsRequest : GSTypedRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse>
    {
        public ListVirtualGoodsRequest() : base(".ListVirtualGoodsRequest", d => new ListVirtualGoodsResponse(d))
        {
        }

        public ListVirtualGoodsRequest SetIncludeDisabled(bool includeDisabled) => Set("includeDisabled", includeDisabled);
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
    {
        public ListGameFriendsRequest() : base(".ListGameFriendsRequest", d => new ListGameFriendsResponse(d))
        {
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base(".LogEventRequest", d => new LogEventResponse(d))
        {
        }

        public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);

        public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);

        public LogEventRequest SetEventAttribute(string key, long value) => Set(key, value);

        public LogEventRequest SetEventAttribute(string key, GSData value) => Set(key, value == null ? null : value.Json.DeepClone());
    }

    public class ConsumeVirtualGoodRequest : GSTypedRequest<ConsumeVirtualGoodRequest, ConsumeVirtualGoodResponse>
    {
        public ConsumeVirtualGoodRequest() : base(".ConsumeVirtualGoodRequest", d => new ConsumeVirtualGoodResponse(d))
        {
        }

        public ConsumeVirtualGoodRequest SetQuantity(long quantity) => Set("quantity", quantity);

        public ConsumeVirtualGoodRequest SetShortCode(string shortCode) => Set("shortCode", shortCode);
    }

    public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
    {
        public BuyVirtualGoodsRequest() : base(".BuyVirtualGoodsRequest", d => new BuyVirtualGoodResponse(d))
        {
        }

        public BuyVirtualGoodsRequest SetCurrencyType(long currencyType) => Set("currencyType", currencyType);

        public BuyVirtualGoodsRequest SetCurrencyShortCode(string currencyShortCode) => Set("currencyShortCode", currencyShortCode);

        public BuyVirtualGoodsRequest SetQuantity(long quantity) => Set("quantity", quantity);

        public BuyVirtualGoodsRequest SetShortCode(string shortCode) => Set("shortCode", shortCode);
    }

    public class SocialLeaderboardDataRequest : GSTypedRequest<SocialLeaderboardDataRequest, LeaderboardDataResponse>
    {
        public SocialLeaderboardDataRequest() : base(".SocialLeaderboardDataRequest", d => new LeaderboardDataResponse(d))
        {
        }

        public SocialLeaderboardDataRequest SetLeaderboardShortCode(string leaderboardShortCode) => Set("leaderboardShortCode", leaderboardShortCode);

        public SocialLeaderboardDataRequest SetEntryCount(long entryCount) => Set("entryCount", entryCount);

        public SocialLeaderboardDataRequest SetFriendIds(List<string> friendIds) => Set("friendIds", friendIds == null ? null : new JArray(friendIds));
    }

    public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
    {
        public AroundMeLeaderboardRequest() : base(".AroundMeLeaderboardRequest", d => new AroundMeLeaderboardResponse(d))
        {
        }

        public AroundMeLeaderboardRequest SetLeaderboardShortCode(string leaderboardShortCode) => Set("leaderboardShortCode", leaderboardShortCode);

        public AroundMeLeaderboardRequest SetIncludeFirst(long includeFirst) => Set("includeFirst", includeFirst);

        public AroundMeLeaderboardRequest SetEntryCount(long entryCount) => Set("entryCount", entryCount);
    }

    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest() : base(".GooglePlayBuyGoodsRequest", d => new BuyVirtualGoodResponse(d))
        {
        }

        public GooglePlayBuyGoodsRequest SetSignature(string signature) => Set("signature", signature);

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) => Set("signedData", signedData);
    }

    public class IOSBuyGoodsRequest : GSTypedRequest<IOSBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public IOSBuyGoodsRequest() : base(".IOSBuyGoodsRequest", d => new BuyVirtualGoodResponse(d))
        {
        }

        public IOSBuyGoodsRequest SetReceipt(string receipt) => Set("receipt", receipt);
    }
}
