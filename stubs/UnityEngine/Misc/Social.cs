// Stand-in for Unity's Social and UnityEngine.SocialPlatforms: there is no platform, the local user's name and id are empty.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser => user;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "";
    }
}
