// Stand-in for the GameSparks SDK, GameSparks.Core: the connection (GS), GSData over Newtonsoft's
// JObject, GSRequestData, and the request/response bases. Requests go to the in-process stand-in
// server (Server.cs); replies come back on the next frame through UnityEngine.Engine.NextFrame.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.StandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        // Stand-in switch: while true the server cannot be reached (Available stays false and every
        // request answers with a timeout error).
        public static bool StandInOffline;

        private static bool _connected;
        private static bool _connecting;
        internal static int Generation;

        static GS()
        {
            Engine.OnReset += () =>
            {
                _connected = false;
                _connecting = false;
                StandInOffline = false;
                Generation++;
            };
        }

        public static bool Available
        {
            get
            {
                // Reading Available starts a connection in this stub, which comes up a frame
                // later. In the SDK, Available only reports the connection's state, and
                // GS.Initialise begins connecting.
                Connect();
                return _connected && !StandInOffline;
            }
        }

        // Drops the connection; the SDK connects again by itself a frame later.
        public static void Disconnect()
        {
            _connected = false;
            Connect();
        }

        private static void Connect()
        {
            if (_connected || _connecting || StandInOffline)
            {
                return;
            }
            _connecting = true;
            int generation = Generation;
            Engine.NextFrame(() =>
            {
                if (generation != Generation)
                {
                    return;
                }
                _connecting = false;
                _connected = !StandInOffline;
            });
        }
    }

    public class GSData
    {
        internal readonly JObject Json;

        public GSData() : this(new JObject())
        {
        }

        public GSData(JObject data)
        {
            Json = data ?? new JObject();
        }

        public string JSON => Json.ToString(Formatting.None);

        public IDictionary<string, object> BaseData => (IDictionary<string, object>)Plain(Json);

        public bool ContainsKey(string key) => Json.ContainsKey(key);

        public GSData GetGSData(string key) => Json[key] is JObject o ? new GSData(o) : null;

        public List<GSData> GetGSDataList(string key) =>
            Json[key] is JArray a ? a.OfType<JObject>().Select(o => new GSData(o)).ToList() : null;

        public string GetString(string key) =>
            Json[key] is JValue v && v.Type != JTokenType.Null ? Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : null;

        public long? GetNumber(string key) =>
            Json[key] is JValue v && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float) ? Convert.ToInt64(v.Value) : (long?)null;

        public int? GetInt(string key) => (int?)GetNumber(key);

        public bool? GetBoolean(string key) =>
            Json[key] is JValue v && v.Type == JTokenType.Boolean ? (bool)v : (bool?)null;

        // JSON to plain values, as the SDK's BaseData holds them.
        private static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a:
                    return a.Select(Plain).ToList();
                case JValue v:
                    return v.Value;
                default:
                    return null;
            }
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData AddStringList(string paramName, List<string> value)
        {
            Json[paramName] = value == null ? null : new JArray(value);
            return this;
        }
    }

    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData data)
        {
            response = data ?? new GSData();
        }

        public GSData Errors => response.GetGSData("error");

        public bool HasErrors => Errors != null;

        public GSData ScriptData => response.GetGSData("scriptData") ?? new GSData();

        public string JSONString => response.JSON;

        protected List<T> List<T>(string key, Func<GSData, T> make) =>
            (response.GetGSDataList(key) ?? new List<GSData>()).Select(make).ToList();
    }

    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        protected readonly JObject request;
        private readonly Func<GSData, TResponse> _makeResponse;
        private bool _durable;

        protected GSTypedRequest(string requestClass, Func<GSData, TResponse> makeResponse)
        {
            request = new JObject { ["@class"] = requestClass };
            _makeResponse = makeResponse;
        }

        protected TRequest Set(string key, JToken value)
        {
            request[key] = value;
            return (TRequest)this;
        }

        // Durable requests are kept by the SDK until sent; the stand-in records the flag only.
        public TRequest SetDurable(bool doDurable)
        {
            _durable = doDurable;
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback)
        {
            JObject sent = (JObject)request.DeepClone();
            bool online = GS.Available;
            int generation = GS.Generation;
            Engine.NextFrame(() =>
            {
                if (generation != GS.Generation)
                {
                    return;
                }
                JObject reply = online ? GsServer.Handle(sent) : GsServer.Timeout(sent);
                callback?.Invoke(_makeResponse(new GSData(reply)));
                GsServer.DeliverMessages();
            });
        }
    }
}
