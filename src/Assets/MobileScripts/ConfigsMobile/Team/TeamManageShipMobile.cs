using UnityEngine;

public class TeamManageShipMobile : MonoBehaviour
{
    [SerializeField] private CrewmanShipMobile[] crewmanPrefabsByRank = new CrewmanShipMobile[0];
    [SerializeField] private Transform paruPanel;
    [SerializeField] private Transform aboardPanel;
    [SerializeField] private Transform canonPanel;
    [SerializeField] private Transform woundedPanel;

    void OnEnable()
    {
        RefreshTeam();
    }

    public void RefreshTeam()
    {
        ConfigTeamMobile team = ConfigTeamMobile.Instance;
        if (team == null || team.Profile == null)
            return;
        team.Refresh();
        FillDeck(paruPanel, CrewmanShipMobile.States.Paru, team.ParuIndexes);
        FillDeck(aboardPanel, CrewmanShipMobile.States.Aboard, team.AboardIndexes);
        FillDeck(canonPanel, CrewmanShipMobile.States.Canon, team.CanonIndexes);
        FillDeck(woundedPanel, CrewmanShipMobile.States.Wounded, team.WoundedIndexes);
    }

    private void FillDeck(Transform panel, CrewmanShipMobile.States state, int[] tovarIndexes)
    {
        if (panel == null)
            return;
        for (int i = panel.childCount - 1; i >= 0; i--)
            Destroy(panel.GetChild(i).gameObject);

        SaveDataProfile profile = ConfigTeamMobile.Instance.Profile;
        for (int rank = 1; rank <= tovarIndexes.Length && rank <= crewmanPrefabsByRank.Length; rank++)
        {
            int count = profile.GetTowarCountUNIVERSAL(tovarIndexes[rank - 1]);
            if (count <= 0 || crewmanPrefabsByRank[rank - 1] == null)
                continue;
            CrewmanShipMobile crewman = Instantiate(crewmanPrefabsByRank[rank - 1], panel);
            crewman.State = state;
            crewman.Count = count;
            crewman.ShowRank = true;
            crewman.CanHeal = state == CrewmanShipMobile.States.Wounded;
            crewman.gameObject.SetActive(true);
        }
    }
}
