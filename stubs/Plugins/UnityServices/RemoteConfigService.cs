// Stand-in for Unity Remote Config (Unity.Services.RemoteConfig): the settings come from the local JSON object file named by UNITY_REMOTE_CONFIG_FILE.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Unity.Services.RemoteConfig
{
    public enum ConfigOrigin
    {
        Default,
        Cached,
        Remote
    }

    public struct ConfigResponse
    {
        public ConfigOrigin requestOrigin;
    }

    public class RemoteConfigService
    {
        public const string SettingsFileVariable = "UNITY_REMOTE_CONFIG_FILE";

        public static readonly RemoteConfigService Instance = new RemoteConfigService();

        public RuntimeConfig appConfig = new RuntimeConfig();

        public event Action<ConfigResponse> FetchCompleted;

        /// <summary>
        /// Both attribute arguments are ignored here; the real service sends them with its request.
        /// </summary>
        public void FetchConfigs<T, T2>(T userAttributes, T2 appAttributes)
        {
            string path = Environment.GetEnvironmentVariable(SettingsFileVariable);
            ConfigResponse response = new ConfigResponse();
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                appConfig = new RuntimeConfig(JObject.Parse(File.ReadAllText(path)));
                // A local file is reported as Remote origin here, though no server is contacted.
                response.requestOrigin = ConfigOrigin.Remote;
            }
            else
            {
                appConfig = new RuntimeConfig();
                response.requestOrigin = ConfigOrigin.Default;
            }
            // Raised synchronously before FetchConfigs returns, whereas Unity's service raises it
            // after its web request finishes.
            FetchCompleted?.Invoke(response);
        }
    }

    public class RuntimeConfig
    {
        public readonly JObject config;

        public RuntimeConfig() : this(new JObject())
        {
        }

        public RuntimeConfig(JObject config)
        {
            this.config = config;
        }

        public string GetString(string key, string defaultValue = "")
        {
            JToken token = Find(key, JTokenType.String);
            return token == null ? defaultValue : (string)token;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            JToken token = Find(key, JTokenType.Integer);
            return token == null ? defaultValue : (int)token;
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            JToken token = Find(key, JTokenType.Float, JTokenType.Integer);
            return token == null ? defaultValue : (float)token;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            JToken token = Find(key, JTokenType.Boolean);
            return token == null ? defaultValue : (bool)token;
        }

        private JToken Find(string key, params JTokenType[] types)
        {
            JToken token;
            if (!config.TryGetValue(key, out token))
            {
                return null;
            }
            if (Array.IndexOf(types, token.Type) < 0)
            {
                Debug.LogWarning("Remote config: '" + key + "' is " + token.Type + ", not " + types[0] + "; using the default");
                return null;
            }
            return token;
        }
    }
}
