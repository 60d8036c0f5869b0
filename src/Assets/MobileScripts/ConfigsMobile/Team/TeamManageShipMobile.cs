/*
 * Builds the crew screen for the ship's four decks (Paru, Aboard, Canon, Wounded) from item counts
 * in the profile held by ConfigTeamMobile.Instance. Each deck gets one card for each rank the
 * profile holds. On enable the screen subscribes to the static crewman button events and rebuilds.
 * A body click opens the info window for crew that are not wounded. An action click swaps one
 * crewman for one of the next rank on the same deck, spends experience and rebuilds every panel.
 * All changes go through the shared profile and are followed by RefreshTeam.
 */
using UnityEngine;

public class TeamManageShipMobile : MonoBehaviour
{
    [SerializeField] private CrewmanShipMobile[] crewmanPrefabsByRank = new CrewmanShipMobile[0];
    [SerializeField] private Transform paruPanel;
    [SerializeField] private Transform aboardPanel;
    [SerializeField] private Transform canonPanel;
    [SerializeField] private Transform woundedPanel;
    [SerializeField] private DeckStatsMobile paruStats;
    [SerializeField] private DeckStatsMobile aboardStats;
    [SerializeField] private DeckStatsMobile canonStats;
    [SerializeField] private CrewmanInfoWindowMobile crewmanInfoWindow;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means only an active screen reacts to
        // card clicks, and the panels are rebuilt each time the screen is shown.
        CrewmanShipMobile.BodyButtonClicked += CrewmanBodyOnClick;
        CrewmanShipMobile.ActionButtonClicked += CrewmanActionOnClick;
        RefreshTeam();
    }

    void OnDisable()
    {
        CrewmanShipMobile.BodyButtonClicked -= CrewmanBodyOnClick;
        CrewmanShipMobile.ActionButtonClicked -= CrewmanActionOnClick;
    }

    public void RefreshTeam()
    {
        ConfigTeamMobile team = ConfigTeamMobile.Instance;
        // With no team config or profile, the panels are left as they are.
        if (team == null || team.Profile == null)
            return;
        // The team config is refreshed before any deck reads its index arrays or the XP total.
        team.Refresh();
        FillDeck(paruPanel, CrewmanShipMobile.States.Paru, team.ParuIndexes);
        FillDeck(aboardPanel, CrewmanShipMobile.States.Aboard, team.AboardIndexes);
        FillDeck(canonPanel, CrewmanShipMobile.States.Canon, team.CanonIndexes);
        FillDeck(woundedPanel, CrewmanShipMobile.States.Wounded, team.WoundedIndexes);
        if (paruStats != null)
            paruStats.SetOfficers(AWE_global.SlotType.Officer_Parus);
        if (aboardStats != null)
            aboardStats.SetOfficers(AWE_global.SlotType.Officer_Abordage);
        if (canonStats != null)
            canonStats.SetOfficers(AWE_global.SlotType.Officer_Canon);
    }

    private void FillDeck(Transform panel, CrewmanShipMobile.States state, int[] tovarIndexes)
    {
        if (panel == null)
            return;
        // The old cards are removed before the new ones are made. Destroy takes effect at the end
        // of the frame, so the old children still exist until then.
        for (int i = panel.childCount - 1; i >= 0; i--)
            Destroy(panel.GetChild(i).gameObject);

        ConfigTeamMobile team = ConfigTeamMobile.Instance;
        SaveDataProfile profile = team.Profile;
        // Rank r uses tovarIndexes[r - 1] and crewmanPrefabsByRank[r - 1], and the loop stops at
        // the shorter array. For example, 5 indexes and 4 prefabs give ranks 1 to 4 only.
        for (int rank = 1; rank <= tovarIndexes.Length && rank <= crewmanPrefabsByRank.Length; rank++)
        {
            int count = profile.GetTowarCountUNIVERSAL(tovarIndexes[rank - 1]);
            // A rank with no crew held, or with no prefab, gets no card.
            if (count <= 0 || crewmanPrefabsByRank[rank - 1] == null)
                continue;
            CrewmanShipMobile crewman = Instantiate(crewmanPrefabsByRank[rank - 1], panel);
            crewman.State = state;
            crewman.Count = count;
            crewman.ShowRank = true;
            if (state == CrewmanShipMobile.States.Wounded)
                crewman.CanHeal = false;
            else
                crewman.CanUpgrade = rank < ConfigTeamMobile.MaxRank && team.XpPoints >= crewman.XpPointsForUpgrade;
            crewman.gameObject.SetActive(true);
        }
    }

    private void CrewmanBodyOnClick(CrewmanShipMobile crewman)
    {
        // Wounded cards open no info window.
        if (crewman.State != CrewmanShipMobile.States.Wounded && crewmanInfoWindow != null)
            crewmanInfoWindow.Show(crewman);
    }

    // One crewman of the deck rises a rank for Rank + 1 experience points.
    private void CrewmanActionOnClick(CrewmanShipMobile crewman)
    {
        ConfigTeamMobile team = ConfigTeamMobile.Instance;
        // The same limits as the CanUpgrade flag are checked again at click time, so a wounded or
        // top-rank crewman is never upgraded and XP never goes below the cost.
        if (crewman.State == CrewmanShipMobile.States.Wounded || crewman.Rank >= ConfigTeamMobile.MaxRank || team.XpPoints < crewman.XpPointsForUpgrade)
            return;
        SaveDataProfile profile = team.Profile;
        // The removal index is taken from the crewman's current rank and deck, and the addition
        // from rank + 1 on the same deck. For example, a rank-2 Aboard crewman becomes a rank-3
        // Aboard crewman.
        profile.DecTowarUNIVERSAL(team.GetCrewmanTovarIndex(crewman));
        profile.AddTovarUNIVERSAL(team.GetCrewmanTovarIndex(crewman.Rank + 1, crewman.State));
        profile.ChangeXpPoints(-crewman.XpPointsForUpgrade, true);
        // The rebuild replaces every card, including the one clicked, so counts and upgrade flags
        // match the changed profile.
        RefreshTeam();
    }
}
