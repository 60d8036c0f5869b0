using UnityEngine;

// Network play (Photon) is not part of this build: the player is never in a room or a tournament,
// so nothing is sent to other players.
public class H_Network : MonoBehaviour
{
    public class Tournament
    {
        public bool showed;
    }

    public static H_Network singletone;
    public static bool TournamentMode;
    public static bool TournamentSpectator;
    public static bool InRoom;
    public static ColossusAttack SynchromizeIT_collosus;

    public Tournament torn1 = new Tournament();
    public Tournament torn2 = new Tournament();
    public GameObject ChatButtonMobile;

    private void Awake()
    {
        singletone = this;
    }

    public static void SendRain()
    {
    }

    public static void GainXP_call(int xp)
    {
    }

    public static void CallCollosus(Vector3 position, int attackCount)
    {
    }

    public void CheckConnection()
    {
        InRoom = false;
        TournamentMode = false;
        TournamentSpectator = false;
    }

    public void SetChatButtonActivityMobile(bool enabled)
    {
        if (ChatButtonMobile != null)
            ChatButtonMobile.SetActive(enabled && InRoom);
    }
}
