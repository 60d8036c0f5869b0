// Stand-in for Photon PUN Classic's PhotonNetwork: there is no network here, the game is always offline with no room and no other players.
public static class PhotonNetwork
{
    public static int countOfPlayers
    {
        get { return 0; }
    }

    public static bool isMasterClient
    {
        get { return false; }
    }
}
