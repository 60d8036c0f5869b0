// Stand-in for Unity Gaming Services Core (Unity.Services.Core): initialization with options; nothing to connect to here.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        /// <summary>
        /// Key and value are ignored here; Unity's InitializationOptions stores them.
        /// </summary>
        public InitializationOptions SetOption(string key, string value)
        {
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
