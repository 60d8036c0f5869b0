// Stand-in for Unity's UnityEngine.Analytics: each custom event is posted as JSON {"event": name, "params": {...}} to the stats
// address named by UNITY_ANALYTICS_URL (a local stand-in in tests); without that setting it is accepted (Ok) and not sent anywhere.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1,
        AnalyticsDisabled = 2,
        TooManyItems = 3,
        SizeLimitReached = 4,
        TooManyRequests = 5,
        InvalidData = 6,
        UnsupportedPlatform = 7
    }

    public static class Analytics
    {
        private static readonly HttpClient client = new HttpClient();

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string url = Environment.GetEnvironmentVariable("UNITY_ANALYTICS_URL");
            if (string.IsNullOrEmpty(url))
                return AnalyticsResult.Ok;
            string json = JsonConvert.SerializeObject(new Dictionary<string, object> { { "event", customEventName }, { "params", eventData } });
            try
            {
                HttpResponseMessage answer = client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result;
                return answer.IsSuccessStatusCode ? AnalyticsResult.Ok : AnalyticsResult.NotInitialized;
            }
            catch (AggregateException e) when (e.InnerException is HttpRequestException)
            {
                return AnalyticsResult.NotInitialized;
            }
        }
    }
}
