// Stand-in for the game's own sign-in client (Assets.GameClients): no one is signed in here, so it answers "not signed in".
namespace Assets.GameClients
{
    public static class GenericGameClient
    {
        public static bool IsInitialized()
        {
            return false;
        }

        public static bool IsUserSigned()
        {
            return false;
        }

        public static string Uname()
        {
            return "";
        }
    }
}
