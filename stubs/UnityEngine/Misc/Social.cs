// Stand-in for Unity's Social and UnityEngine.SocialPlatforms: there is no platform, the local user is never signed in.
using System;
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
        bool isFriend { get; }
        UserState state { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "";
        public bool isFriend => false;
        public UserState state => UserState.Offline;
        public bool authenticated => false;
        public bool underage => false;

        public void Authenticate(Action<bool> callback)
        {
            callback?.Invoke(false);
        }
    }
}
