/*
 * Keeps the crew and officer state for the mobile team screen. ConfigTeamMobile takes its
 * SaveDataProfile from SavesManager's load callback or from SetSpecialProfile. It maps each crew
 * state and rank 1..MaxRank to a rank Tovar. Refresh totals the profile counts of those Tovars per
 * deck and updates the title, the alert marker and Team_managment_new. GetOfficersData pairs
 * officer items in the profile inventory with the equip slot that holds them, as OfficerData
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TovIndex is a position in the profile's item arrays, not the Tovar's _SysIndex; SlotIndex is an
/// index into AllSlots_New, or -1 when the item sits in no slot.
/// </summary>
public class OfficerData {
    public Tovar Tovar { get; set; }
    public int TovIndex { get; set; }
    public int SlotIndex { get; set; }

    public OfficerData(Tovar tovar, int tovIndex, int slotIndex) {
        Tovar = tovar;
        TovIndex = tovIndex;
        SlotIndex = slotIndex;
    }
}

public class ConfigTeamMobile : SingletonMonoBehaviour<ConfigTeamMobile> {

    ConfigPanel cfg_panel;

    /// <summary>
    /// Stays null until a profile load or SetSpecialProfile; XpPoints, Refresh and GetOfficersData
    /// dereference it.
    /// </summary>
    SaveDataProfile profile;

    public SaveDataProfile Profile {
        get { return profile; }
    }

    void OnProfileLoaded(object obj) {
        profile = SavesManager.Profile;
    }

    /// <summary>
    /// A null argument falls back to SavesManager.Profile.
    /// </summary>
    public void SetSpecialProfile(SaveDataProfile profile_) {
        if(profile_ != null) {
            profile = profile_;
        } else {
            OnProfileLoaded(null);
        }
    }

    protected override void Awake() {
        base.Awake();
        SavesManager.Subscribe(OnProfileLoaded);
        // Cached once here, so ConfigPanel.Singleton must already exist when this Awake runs;
        // OnEnable and OnDisable depend on it.
        cfg_panel = ConfigPanel.Singleton;
    }

    [SerializeField] public TeamManageShipMobile teamManageShip;
    [SerializeField] public TeamManageTavernMobile teamManageTavern;

    /// <summary>
    /// Only Refresh writes these, so they are stale until it runs.
    /// </summary>
    public int ParuCount { get; private set; }
    public int AboardCount { get; private set; }
    public int CanonCount { get; private set; }
    public int WoundedCount { get; private set; }
    public int TotalCount { get { return ParuCount + AboardCount + CanonCount + WoundedCount; } }

    public int XpPoints {
        get { return profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex); }
    }

    [SerializeField] private Sprite addSprite;
    [SerializeField] private Sprite noOfficerSprite;

    public Sprite AddSprite {
        get { return addSprite; }
    }

    public Sprite NoOfficerSprite {
        get { return noOfficerSprite; }
    }

    /// <summary>
    /// Length of every rank array; rank r maps to element r - 1.
    /// </summary>
    public const int MaxRank = 5;

    /// <summary>
    /// Each read builds a new array, and the Indexes getters below rebuild it again; Refresh reads
    /// those getters twenty times per call.
    /// </summary>
    public Tovar[] ParuTovars {
        get {
            return new Tovar[]{
                TowarListLoad.TEAM_rank_P1,
                TowarListLoad.TEAM_rank_P2,
                TowarListLoad.TEAM_rank_P3,
                TowarListLoad.TEAM_rank_P4,
                TowarListLoad.TEAM_rank_P5, };
        }
    }

    public Tovar[] AboardTovars {
        get {
            return new Tovar[]{
                TowarListLoad.TEAM_rank_A1,
                TowarListLoad.TEAM_rank_A2,
                TowarListLoad.TEAM_rank_A3,
                TowarListLoad.TEAM_rank_A4,
                TowarListLoad.TEAM_rank_A5, };
        }
    }

    public Tovar[] CanonTovars {
        get {
            return new Tovar[]{
                TowarListLoad.TEAM_rank_C1,
                TowarListLoad.TEAM_rank_C2,
                TowarListLoad.TEAM_rank_C3,
                TowarListLoad.TEAM_rank_C4,
                TowarListLoad.TEAM_rank_C5,};
        }
    }

    public Tovar[] WoundedTovars {
        get {
            return new Tovar[]{
                TowarListLoad.TEAM_rank_Wund1,
                TowarListLoad.TEAM_rank_Wund2,
                TowarListLoad.TEAM_rank_Wund3,
                TowarListLoad.TEAM_rank_Wund4,
                TowarListLoad.TEAM_rank_Wund5, };
        }
    }

    public int[] ParuIndexes {
        get { return ParuTovars.Select(i => i._SysIndex).ToArray(); }
    }

    public int[] AboardIndexes {
        get { return AboardTovars.Select(i => i._SysIndex).ToArray(); }
    }

    public int[] CanonIndexes {
        get { return CanonTovars.Select(i => i._SysIndex).ToArray(); }
    }

    public int[] WoundedIndexes {
        get { return WoundedTovars.Select(i => i._SysIndex).ToArray(); }
    }

    /// <summary>
    /// Holds four entries: a rank-r crewman reads entry r - 1, so rank 1 costs zero and rank 2
    /// reads TEAM_rank_C2's price, whatever the crewman's deck; callers skip rank MaxRank.
    /// </summary>
    public int_z[] HirePrices {
        get {
            return new int_z[]{
                new int_z(0),
                TowarListLoad.TEAM_rank_C2._Price,
                TowarListLoad.TEAM_rank_C3._Price,
                TowarListLoad.TEAM_rank_C4._Price };
        }
    }

    public Tovar GetCrewmanTovar(CrewmanShipMobile crewman) {
        return GetCrewmanTovar(crewman.Rank, crewman.State);
    }

    /// <summary>
    /// Only the Paru, Aboard and Canon states map to a Tovar; Wounded and the other states give
    /// null, and a rank outside 1..MaxRank throws IndexOutOfRangeException.
    /// </summary>
    public Tovar GetCrewmanTovar(int crewmanRank, CrewmanShipMobile.States crewmanState) {
        Tovar tovar = null;
        switch(crewmanState) {
            case CrewmanShipMobile.States.Paru:
                tovar = ParuTovars[crewmanRank - 1];
                break;
            case CrewmanShipMobile.States.Aboard:
                tovar = AboardTovars[crewmanRank - 1];
                break;
            case CrewmanShipMobile.States.Canon:
                tovar = CanonTovars[crewmanRank - 1];
                break;
        }

        return tovar;
    }

    /// <summary>
    /// -1 marks a crewman state that has no rank Tovar; DeckPanelMobile checks for it.
    /// </summary>
    public int GetCrewmanTovarIndex(CrewmanShipMobile crewman) {
        Tovar tovar = GetCrewmanTovar(crewman);
        if(tovar == null) {
            return -1;
        }

        return tovar._SysIndex;
    }

    public int GetCrewmanTovarIndex(int crewmanRank, CrewmanShipMobile.States crewmanState) {
        Tovar tovar = GetCrewmanTovar(crewmanRank, crewmanState);
        if (tovar == null) {
            return -1;
        }

        return tovar._SysIndex;
    }

    void OnEnable() {
        // Refresh runs first so the counts and the title are current before the ship panel is
        // shown.
        Refresh();

        teamManageShip.gameObject.SetActive(true);

        cfg_panel.XpPointsParent.gameObject.SetActive(true);
        cfg_panel.RefreshXpPointsView();
    }

    void OnDisable() {
        cfg_panel.XpPointsParent.gameObject.SetActive(false);

        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);
    }

    public void Refresh() {
        // Recomputes the ship parameters, then rebuilds the four counts from zero by summing the
        // profile counts of all five rank Tovars per deck.
        ConfigPanel.CalculateShipParametrs(true, true);

        ParuCount = 0;
        AboardCount = 0;
        CanonCount = 0;
        WoundedCount = 0;

        for (int i = 0; i < MaxRank; i++) {
            int curParuCount = profile.GetTowarCountUNIVERSAL(ParuIndexes[i]);
            ParuCount += curParuCount;

            int curAboardCount = profile.GetTowarCountUNIVERSAL(AboardIndexes[i]);
            AboardCount += curAboardCount;
            
            int curCanonCount = profile.GetTowarCountUNIVERSAL(CanonIndexes[i]);
            CanonCount += curCanonCount;

            int curWoundedCount = profile.GetTowarCountUNIVERSAL(WoundedIndexes[i]);
            WoundedCount += curWoundedCount;
        }
        // The localized word has ':' replaced by a space and gets "total/max" appended, so 14 of
        // 20 gives "…14/20".
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("team").Replace(':', ' ') + TotalCount.ToString() + "/" + ConfigPanel.__TeamMAX.ToString());
        // People are available when the team is below its maximum or anyone is wounded; a full
        // 20/20 team with one wounded still lights the alert.
        bool haveAvailablePeople = ((TotalCount < ConfigPanel.__TeamMAX) || (WoundedCount > 0));

        cfg_panel.AvailableTeamProblems.gameObject.SetActive(haveAvailablePeople);

        Alert mark = NEW_UI_aditional.singletne.UI_top_alert;
        
        mark.gameObject.SetActive(haveAvailablePeople);
        mark.RedMarkerMobile();

        Team_managment_new.singletone.Refresh();
    }

    /// <summary>
    /// Scans the profile's parallel arrays itemProduct, itemCount and itemWhere. An entry qualifies
    /// when it has a product, a count of at least 1, itemWhere 0 and the requested type. Each
    /// qualifying entry yields one record, however large its count.
    /// </summary>
    public List<OfficerData> GetOfficersData(AWE_global.SlotType officerType) {
        List<OfficerData> officers = new List<OfficerData>();
        for(int i = 0; i < profile.itemCount.Length; i++) {
            int towarIndex = profile.itemProduct[i];
            int towarCount = profile.itemCount[i];
            int itemWhereIndex = profile.itemWhere[i];
            if(towarIndex >= 0 && towarCount >= 1 && itemWhereIndex == 0) {
                Tovar tovar = cfg_panel.TowarListLoad.Tovars[towarIndex];
                if(tovar._Type == officerType) {
                    int slotIndex = -1;
                    // The first slot whose stored inventory index equals i and holds the same
                    // Tovar becomes SlotIndex; with no match it stays -1.
                    for(int j = 0; j < cfg_panel.AllSlots_New.Length;j++) {
                        int curEquippedTovIndex = profile.allSlotsEqIndx[j].Get();
                        if (curEquippedTovIndex != -1
                            && curEquippedTovIndex == i
                            && cfg_panel.TowarListLoad.Tovars[profile.itemProduct[curEquippedTovIndex]] == tovar
                            ) {
                            slotIndex = j;
                            break;
                        }
                    }
                    officers.Add(new OfficerData(tovar, i, slotIndex));
                }
            }
        }
        return officers;
    }

    public void ClosePopupWindow() {
        // PopBackActionMobile returns a delegate, which is invoked at once.
        cfg_panel.PopBackActionMobile()();
    }

}
