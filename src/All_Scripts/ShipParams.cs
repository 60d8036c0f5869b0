using System;

[Serializable]
public class ShipParams
{
    public string ID;
    public string NameLang;

    public int CaseIndex;
    public int Fraction;
    public int XP_and_POP;
    public int Herb;
    public int CaseColor;
    public int dcr_nose;
    public int dcr_bort;
    public int dcr_aura;
    public int dcr_watr;
    public int dcr_ptch;

    public int Base_Speed;
    public int Base_Parus_Open;
    public int Base_Maneur;
    public int Base_Reload;
    public int Base_Precission;
    public int Base_Width;
    public int Base_Shoot_count;
    public int Base_Abord_min;
    public int Base_Abord_max;
    public int Base_Abord_rel;
    public int Base_Range;
    public int Base_DefCase;
    public int Base_DefTeam;
    public int Base_DefParu;
    public int Base_MaxHP_Case;
    public int Base_MaxHP_Team;
    public int Base_MaxHP_Paru;

    // Data file references, resolved by ShipListLoader into ShipLoot and ArtefactOnBoard.
    public string LootID;
    public string[] ArtefactIDs = new string[0];

    [NonSerialized]
    public Loot ShipLoot;
    [NonSerialized]
    public Tovar[] ArtefactOnBoard = new Tovar[ShipListLoader.ArtefactSlots];

    // A ship of its own made from this template, whose stats can be written without changing the template.
    public ShipParams Copy()
    {
        return (ShipParams)MemberwiseClone();
    }
}
