// Stand-in for the Xsolla Store SDK core (Xsolla.Core): singletons, settings and the error type of its requests.
using UnityEngine;

namespace Xsolla.Core
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("Temp Instance of " + typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }
                return _instance;
            }
        }
    }

    public enum DeviceType
    {
        Android
    }

    public static class XsollaSettings
    {
        public static string StoreProjectId = string.Empty;
    }

    public class Error
    {
        public string errorMessage;

        public Error(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }

        public override string ToString()
        {
            return errorMessage;
        }
    }
}
