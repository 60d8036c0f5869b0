/*
 * Lets a deck area take a dragged crewman and move it to this deck by swapping one profile item of
 * its current rank Tovar for the same rank's Tovar on this deck.
 */
using UnityEngine;

[RequireComponent(typeof(AcceptDrop))]
public class DeckPanelMobile : BaseMonoBehaviour {
    [SerializeField] private TeamManageShipMobile teamManageShipMobile;
    [SerializeField] private CrewmanShipMobile.States teamState;

    public void OnDropped(Drag obj) {
        CrewmanShipMobile crewman = obj.ExtraData.GetComponent<CrewmanShipMobile>();
        // Drops onto the crewman's own deck change nothing, and neither do states with no rank
        // Tovar (-1).
        if(crewman.State == teamState) {
            return;
        }

        int oldIndex = ConfigTeamMobile.Instance.GetCrewmanTovarIndex(crewman);
        if(oldIndex == -1) {
            return;
        }

        int newIndex = ConfigTeamMobile.Instance.GetCrewmanTovarIndex(crewman.Rank, teamState);
        if(newIndex == -1) {
            return;
        }

        SaveDataProfile profile = ConfigTeamMobile.Instance.Profile;

        profile.DecTowarUNIVERSAL(oldIndex);
        profile.AddTovarUNIVERSAL(newIndex);

        teamManageShipMobile.RefreshTeam();
    }
}
