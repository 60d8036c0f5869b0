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
