// Stand-in for the GameSparks Unity SDK client: GS, GSData, GSRequestData, the requests the game sends and
// their responses. Send hands a request to the local backend (GSBackend.cs) and calls back on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GameSparks
{
    public interface IGameSparksTimer
    {
        void Initialize(int interval, Action callback);
        void Trigger();
        void Stop();
    }
}

namespace GameSparks.Api.Messages
{
    /// <summary> Placeholder: the game imports this namespace and uses none of its messages. </summary>
    public class GSMessage
    {
    }
}

namespace GameSparks.Core
{
    public static class GS
    {
        public static bool Available
        {
            get { return GSBackend.Current.Available; }
        }

        public static bool Authenticated
        {
            get { return GSBackend.Current.UserId != null; }
        }

        /// <summary> Raised with true on the frame after a handler is added, as the client comes up. </summary>
        public static Action<bool> GameSparksAvailable
        {
            get { return GSBackend.Current.AvailableHandlers; }
            set { GSBackend.Current.SetAvailableHandlers(value); }
        }

        public static void Reconnect()
        {
            GSBackend.Current.Reconnect();
        }
    }

    /// <summary> A JSON object; numbers are doubles, lists are List&lt;object&gt;, objects are dictionaries. </summary>
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = data;
        }

        public IDictionary<string, object> BaseData { get; private set; }

        public string JSON
        {
            get { return JsonSerializer.Serialize(BaseData); }
        }

        private object Get(string key)
        {
            object value;
            return BaseData.TryGetValue(key, out value) ? value : null;
        }

        private List<T> ListOf<T>(string key, Func<object, bool> take, Func<object, T> convert)
        {
            var list = Get(key) as IList<object>;
            return list == null ? null : list.Where(take).Select(convert).ToList();
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is int || value is long || value is float;
        }

        public bool ContainsKey(string key) => BaseData.ContainsKey(key);
        public string GetString(string key) => Get(key) as string;
        public bool? GetBoolean(string key) => Get(key) as bool?;
        public double? GetDouble(string key) => Get(key) as double?;
        public int? GetInt(string key) => IsNumber(Get(key)) ? Convert.ToInt32(Get(key)) : (int?)null;
        public long? GetNumber(string key) => IsNumber(Get(key)) ? Convert.ToInt64(Get(key)) : (long?)null;
        public float? GetFloat(string key) => IsNumber(Get(key)) ? Convert.ToSingle(Get(key)) : (float?)null;

        public DateTime? GetDate(string key)
        {
            var text = GetString(key);
            return text == null ? (DateTime?)null : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        public GSData GetGSData(string key)
        {
            var data = Get(key) as IDictionary<string, object>;
            return data == null ? null : new GSData(data);
        }

        public List<GSData> GetGSDataList(string key) => ListOf(key, v => v is IDictionary<string, object>, v => new GSData((IDictionary<string, object>)v));
        public List<double> GetDoubleList(string key) => ListOf(key, v => v is double, v => (double)v);
        public List<int> GetIntList(string key) => ListOf(key, IsNumber, v => Convert.ToInt32(v));
        public List<float> GetFloatList(string key) => ListOf(key, IsNumber, v => Convert.ToSingle(v));
        public List<string> GetStringList(string key) => ListOf(key, v => v is string, v => (string)v);
    }

    public class GSRequestData : GSData
    {
        private GSRequestData Put(string key, object value)
        {
            BaseData[key] = value;
            return this;
        }

        public GSRequestData AddString(string key, string value) => Put(key, value);
        public GSRequestData AddBoolean(string key, bool value) => Put(key, value);
        public GSRequestData AddNumber(string key, int value) => Put(key, (double)value);
        public GSRequestData AddNumber(string key, double value) => Put(key, value);
        public GSRequestData AddDate(string key, DateTime value) => Put(key, GSBackend.Date(value));
        public GSRequestData AddStringList(string key, List<string> value) => Put(key, value.Cast<object>().ToList());
        public GSRequestData AddNumberList(string key, List<int> value) => Put(key, value.Select(x => (object)(double)x).ToList());
        public GSRequestData AddNumberList(string key, List<float> value) => Put(key, value.Select(x => (object)(double)x).ToList());
        public GSRequestData AddObject(string key, GSData value) => Put(key, value.BaseData);
        public GSRequestData AddObjectList(string key, List<GSData> value) => Put(key, value.Select(x => (object)x.BaseData).ToList());
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;
    using GameSparks.Core;

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        private readonly GSRequestData request = new GSRequestData();

        protected TRequest Set(string key, object value)
        {
            request.BaseData[key] = value;
            return (TRequest)this;
        }

        /// <summary>
        /// The argument is ignored. The SDK keeps a durable request on the device and sends it once
        /// the connection returns, while every request here is answered at once.
        /// </summary>
        public TRequest SetDurable(bool durable) => (TRequest)this;

        /// <summary> The backend answers now; the callback (may be null) gets the response on the next frame. </summary>
        public void Send(Action<TResponse> callback)
        {
            // Nothing goes over the network. The request class's own name selects the handler in
            // GSBackend.Answer, so a request type without a case there gets an unknown-request
            // error rather than a server reply.
            var response = (TResponse)Activator.CreateInstance(typeof(TResponse), new GSData(GSBackend.Current.Answer(GetType().Name, request)));
            EngineHost.NextFrame(() =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);
        public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);
        public LogEventRequest SetEventAttribute(string key, int value) => Set(key, (double)value);
        public LogEventRequest SetEventAttribute(string key, List<int> value) => Set(key, value.Select(x => (object)(double)x).ToList());
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);
        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => Set("doNotLinkToCurrentPlayer", value);
        public FacebookConnectRequest SetSwitchIfPossible(bool value) => Set("switchIfPossible", value);
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class GetPropertyRequest : GSTypedRequest<GetPropertyRequest, GetPropertyResponse>
    {
        public GetPropertyRequest SetPropertyShortCode(string shortCode) => Set("propertyShortCode", shortCode);
    }

    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest SetSignature(string signature) => Set("signature", signature);
        public GooglePlayBuyGoodsRequest SetSignedData(string signedData) => Set("signedData", signedData);
    }
}

namespace GameSparks.Api.Responses
{
    using GameSparks.Core;

    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public bool HasErrors => response.ContainsKey("error");
        public GSData ScriptData => response.GetGSData("scriptData");
        public string JSONString => response.JSON;
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData response) : base(response) { }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData response) : base(response) { }
    }

    public class GetPropertyResponse : GSTypedResponse
    {
        public GetPropertyResponse(GSData response) : base(response) { }
        public GSData Property => response.GetGSData("property");
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData response) : base(response) { }
        public GSData CurrenciesAdded => response.GetGSData("currenciesAdded");
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData response) : base(response) { }
        public string UserId => response.GetString("userId");
        public string DisplayName => response.GetString("displayName");
        public bool? NewPlayer => response.GetBoolean("newPlayer");
    }
}
