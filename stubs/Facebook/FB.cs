// Stand-in for the Facebook SDK for Unity (sign-in, Graph API, requests, sharing, app events):
// FB.Init answers at once, nobody is logged in at first, a login signs in the one stand-in user
// of FacebookStandIn, Graph calls answer from that user's data with blank pictures, and app
// requests, shares and app events are recorded and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static FB()
        {
            Engine.OnReset += Reset;
        }

        private static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            Mobile.Profile = null;
            FacebookStandIn.Clear();
        }

        /// <summary>
        /// Unlike the SDK, which initializes asynchronously, this stub marks itself initialized and
        /// calls back at once.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] initialized");
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// The app event is only recorded and printed, not sent as the SDK sends it.
        /// </summary>
        public static void ActivateApp()
        {
            RequireInit("ActivateApp");
            FacebookStandIn.Record(FacebookStandIn.AppEvents, "ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit("LogInWithReadPermissions");
            List<string> granted = permissions == null ? new List<string>() : permissions.ToList();
            Engine.NextFrame(delegate
            {
                AccessToken token = new AccessToken(FacebookStandIn.Token, FacebookStandIn.UserId);
                AccessToken.CurrentAccessToken = token;
                Mobile.Profile = new Profile(FacebookStandIn.UserName);
                Debug.Log("[Facebook] logged in as " + FacebookStandIn.UserName + " (" + FacebookStandIn.UserId + ") with " + string.Join(",", granted));
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    { "user_id", token.UserId },
                    { "access_token", token.TokenString },
                    { "granted_permissions", string.Join(",", granted) }
                };
                callback?.Invoke(new Result(data, null));
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            RequireInit("API");
            Engine.NextFrame(delegate
            {
                callback?.Invoke(Graph(query));
            });
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            RequireInit("AppRequest");
            List<string> recipients = to != null ? to.ToList() : new List<string>(FacebookStandIn.FriendIds);
            if (maxRecipients.HasValue && recipients.Count > maxRecipients.Value)
            {
                recipients = recipients.Take(maxRecipients.Value).ToList();
            }
            string requestId = "request_" + (FacebookStandIn.Invites.Count + 1);
            FacebookStandIn.Record(FacebookStandIn.Invites, "AppRequest \"" + title + "\": \"" + message + "\" to " + string.Join(",", recipients));
            Engine.NextFrame(delegate
            {
                Dictionary<string, object> result = new Dictionary<string, object>
                {
                    { "request", requestId },
                    { "to", string.Join(",", recipients) }
                };
                callback?.Invoke(new Result(result, null));
            });
        }

        /// <summary>
        /// No share dialog opens, unlike the SDK; the share is recorded and reported as posted.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            RequireInit("ShareLink");
            string postId = FacebookStandIn.UserId + "_" + (FacebookStandIn.Shares.Count + 1);
            FacebookStandIn.Record(FacebookStandIn.Shares, "ShareLink " + contentURL + " \"" + contentTitle + "\": \"" + contentDescription + "\"");
            Engine.NextFrame(delegate
            {
                callback?.Invoke(new Result(new Dictionary<string, object> { { "postId", postId } }, null));
            });
        }

        private static void RequireInit(string call)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()? (" + call + ")");
            }
        }

        // Answers a Graph path: "me" or a user id, then "picture" (a blank square picture),
        // "friends" (the signed-in user's friends) or the user's fields.
        private static Result Graph(string query)
        {
            if (!IsLoggedIn)
            {
                return new Result(null, "An active access token must be used to query information about the current user.");
            }
            string path = query.Split('?')[0].Trim('/');
            string[] parts = path.Split('/');
            string id = parts[0] == "me" ? FacebookStandIn.UserId : parts[0];
            string edge = parts.Length > 1 ? parts[1] : "";
            if (id != FacebookStandIn.UserId && !FacebookStandIn.FriendIds.Contains(id))
            {
                return new Result(null, "(#100) Unknown user " + id);
            }
            // The picture is a blank texture of the asked width, not the downloaded profile
            // picture that the SDK returns.
            if (edge == "picture")
            {
                int size = QueryInt(query, "width", QueryInt(query, "height", 50));
                return new Result(new Dictionary<string, object>(), null) { Texture = new Texture2D(size, size) };
            }
            if (edge == "friends")
            {
                List<object> friends = id == FacebookStandIn.UserId
                    ? FacebookStandIn.FriendIds.Select(f => (object)new Dictionary<string, object> { { "id", f } }).ToList()
                    : new List<object>();
                return new Result(new Dictionary<string, object> { { "data", friends } }, null);
            }
            Dictionary<string, object> user = new Dictionary<string, object> { { "id", id } };
            if (id == FacebookStandIn.UserId)
            {
                user["name"] = FacebookStandIn.UserName;
            }
            return new Result(user, null);
        }

        private static int QueryInt(string query, string name, int fallback)
        {
            int q = query.IndexOf('?');
            if (q < 0)
            {
                return fallback;
            }
            foreach (string pair in query.Substring(q + 1).Split('&'))
            {
                string[] kv = pair.Split('=');
                if (kv.Length == 2 && kv[0] == name && int.TryParse(kv[1], out int value))
                {
                    return value;
                }
            }
            return fallback;
        }

        public static class Mobile
        {
            internal static Profile Profile;

            public static Profile CurrentProfile()
            {
                return Profile;
            }
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public class Profile
    {
        public string Name { get; private set; }

        internal Profile(string name)
        {
            Name = name;
        }
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; private set; }
        /// <summary>
        /// Always false here, whereas the SDK reports true when the user closes a dialog.
        /// </summary>
        public bool Cancelled => false;
        public string RawResult { get; private set; }
        public Texture2D Texture { get; internal set; }

        internal Result(IDictionary<string, object> data, string error)
        {
            Error = error;
            RawResult = error == null ? Newtonsoft.Json.JsonConvert.SerializeObject(data) : "{\"error\":\"" + error + "\"}";
        }
    }

    // Stand-in only: the one user a login signs in, and what the SDK was asked to send.
    public static class FacebookStandIn
    {
        public const string UserId = "10000000000001";
        public const string UserName = "Stand-in User";
        public const string Token = "standin-fb-token";
        public static readonly string[] FriendIds = { "10000000000002", "10000000000003" };

        public static readonly List<string> Invites = new List<string>();
        public static readonly List<string> Shares = new List<string>();
        public static readonly List<string> AppEvents = new List<string>();

        internal static void Record(List<string> list, string entry)
        {
            list.Add(entry);
            Debug.Log("[Facebook] " + entry);
        }

        internal static void Clear()
        {
            Invites.Clear();
            Shares.Clear();
            AppEvents.Clear();
        }
    }
}
