/*
 * Describes one item type: identifiers, icon, slot type, int_z prices with lists of item prices,
 * and many integer stats and flags read elsewhere. The computed properties classify the item by
 * SlotType values and ranges, and Equals matches two items by both _SysIndex and _ID.
 */
using UnityEngine;
using AWE_global;

public class Tovar
{
    public string _ID;
    public string _Desc;
    public string _IconID_filename;
    public string _ScanPARAMS;

    public int _SysIndex;
    public int _UnvrsalSysIndex;
    public int _IconID;
    public int _PerkSlotCategory;
    public int _RequiredDLC;
    public int _damage_TYPE;

    public SlotType _Type;
    public Tovar GetIconHere;
    public Sprite spriteIcon;

    /// <summary>
    /// Prices are int_z, so they convert implicitly to int when read.
    /// </summary>
    public int_z _Price;
    public int_z _Price_SELL;
    public Tovar[] _Price_TOW = new Tovar[0];
    public int_z[] _Price_TOW_cnt = new int_z[0];
    public string[] _Price_TOW_PostEncode = new string[0];

    public int _Mass;
    public int _TeamXP;
    public int _ReqEffect_pars;
    public int _ReqEffect_case;
    public int _LootSearching;
    public int _damage_case;
    public int _damage_parus;
    public int _damage_team;
    public int _CanonsShootCount;
    public int _AbordDamage_min;
    public int _AbordDamage_max;
    public int _AbordDmg_shoot;
    public int _TrumExtension;
    public int _CaseHP;
    public int _ParuHP;
    public int _TeamHP;
    public int _TeamMAX;
    public int _SlotParus;
    public int _SlotCase;
    public int _SlotCanon;
    public int _distance;
    public int _ShootZone_Wide;
    public int _Rotate_limit;
    public int _Rotate_speed;
    public int _Precision;
    public int _ShootZone_PrecisTime;
    public int _ReloadSpeed;
    public int _Def_pars;
    public int _Def_team;
    public int _Def_case;
    public int _RepairCase;
    public int _RepairPars;
    public int _PrecissionOnUs;
    public int _Zoom;
    public int _ScanSpeed;
    public int _Speed;
    public int _Maneur;
    public int _ParusOpening;
    public int _ArtefEnergyCost;
    public int _ArtefMagicMax;
    public int _ArtefMagicPow;
    public int _ArtefCulldown;
    public int _AlwaysInStockFromMonth;
    public int _AlwaysInStockFromDay;
    public int _AlwaysInStockTillMonth;
    public int _AlwaysInStockTillDay;

    public bool _CantThrowAway;
    public bool _LostOnDefeat;
    public bool _LostOnDefeatPrem;
    public bool _AlwaysInStock;
    public bool _AlwaysInStockSet;
    public bool _CanBeRewarded;

    // Flags and faction banners are drawn turned by -90 degrees (ConfigPanel.SetIconTovar).
    public bool NeedRotateIcon
    {
        get { return _Type == SlotType.Flag || _Type == SlotType.Fraction; }
    }

    // A perk goes into a small slot beside the main one (ItemsList row "Перк_слот").
    public bool IsSmallSlotPerk
    {
        // Any nonzero category counts, negative values included.
        get { return _PerkSlotCategory != 0; }
    }

    // Items with stats that the compare panel sets side by side.
    public bool IsCompareItem
    {
        // The range relies on SlotType's declared order: every value from Parus through Canonballs
        // counts, plus SHIP and Fraction.
        get { return (_Type >= SlotType.Parus && _Type <= SlotType.Canonballs) || _Type == SlotType.SHIP || _Type == SlotType.Fraction; }
    }

    // Items of the eight hold categories, listed among a town's goods.
    public bool IsTownAll
    {
        // NONE is included, since the range starts there.
        get { return _Type >= SlotType.NONE && _Type <= SlotType.Canonballs; }
    }

    // Ship looks: flag, herb, hull paint and the decor slots.
    public bool IsDecor
    {
        // Case_color through decor_nose is a range, so any SlotType declared between them also
        // counts.
        get { return _Type == SlotType.Flag || _Type == SlotType.Herb || (_Type >= SlotType.Case_color && _Type <= SlotType.decor_nose); }
    }

    /// <summary>
    /// This overload does not override Equals(object) or GetHashCode, so == and collections still
    /// compare by reference; items with equal _SysIndex but different _ID are not equal here.
    /// </summary>
    public bool Equals(Tovar other)
    {
        return other != null && other._SysIndex == _SysIndex && other._ID == _ID;
    }
}
