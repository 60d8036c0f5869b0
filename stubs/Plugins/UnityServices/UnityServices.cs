// Stand-in for Unity Gaming Services Core (Unity.Services.Core): initialization with options; nothing to connect to here.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InitializationOptions SetOption(string key, string value)
        {
            values[key] = value;
            return this;
        }
    }

    public static class UnityServices
    {
        public static Task InitializeAsync(InitializationOptions options)
        {
            return Task.CompletedTask;
        }
    }
}
