// Stand-in for Unity Authentication (Unity.Services.Authentication): sign-in is not available here, the player stays signed out.
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static readonly AuthenticationService Instance = new AuthenticationService();

        public bool IsSignedIn { get; private set; }

        public Task SignInAnonymouslyAsync()
        {
            Debug.Log("Unity Authentication: sign-in is not available, not signed in");
            return Task.CompletedTask;
        }
    }
}
