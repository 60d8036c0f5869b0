/*
 * Builds the item catalogue from a tab-separated table in which each row is one property and each
 * column after the first is one item, then makes the result available through a scene instance.
 * Awake calls GetTovars and stores the list in Tovars before it assigns the instance to
 * singletone. GetTovars reads the rows in order. The ID row creates one Tovar per column, and each
 * later row writes one field into the item at the same column, skipping empty cells. While it
 * reads the type row it also fills the static shortcut fields with particular items, and after all
 * rows it resolves goods-based prices from item IDs to item objects. GetTypeByID then looks up a
 * loaded item by its ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static item shortcuts below are filled only as a side effect of GetTovars, so they stay null
/// until the table has been read at least once.
/// </summary>
public class TowarListLoad : MonoBehaviour
{
    /// <summary>
    /// The catalogue in column order, so an item's _SysIndex equals its position here when the
    /// table has one ID row. Only Awake assigns it.
    /// </summary>
    public List<Tovar> Tovars { get; private set; }

    public const string ID_OFFICER_SAIL = "Off_P_1";

    public const string ID_Canon = "Cannons02";
    public const string ID_Canon_prk = "Canon_prk_2";
    /// <summary>
    /// Compared against item IDs while the type row is read, to pick out the XP point and skill
    /// point items for the static fields below.
    /// </summary>
    public const string ID_Xp_point = "Xp_point";
    public const string ID_skill_point = "skill_point";
    /// <summary>
    /// Each single-item shortcut is set when the type row reaches an item with the matching ID in
    /// the matching category. If no such item exists, the field keeps its previous value, which is
    /// null on the first load.
    /// </summary>
    public static Tovar XP_pointTowar = null;
    public static Tovar I_was_Here;
    public static Tovar Skill_pointTowar = null;
    public static Tovar Rum = null;
    public static Tovar Free_ammo_pirates = null;
    public static Tovar FreeAmmoKnippel = null;
    public static Tovar Free_ammo_dominion = null;
    public static Tovar LeviatansClaw = null;
    public static Tovar Oscar = null;
    /// <summary>
    /// Rank slots 1 to 5 for team items. A fields take Team_Abordage items, P takes Team_Parus, C
    /// takes Team_Canon and Wund takes Team_wunded. The first five items of each category, in
    /// column order, fill ranks 1 to 5, and a sixth or later item is not stored in any of them.
    /// </summary>
    public static Tovar TEAM_rank_A1 = null;
    public static Tovar TEAM_rank_P1 = null;
    public static Tovar TEAM_rank_C1 = null;
    public static Tovar TEAM_rank_Wund1 = null;
    public static Tovar TEAM_rank_A2 = null;
    public static Tovar TEAM_rank_P2 = null;
    public static Tovar TEAM_rank_C2 = null;
    public static Tovar TEAM_rank_Wund2 = null;
    public static Tovar TEAM_rank_A3 = null;
    public static Tovar TEAM_rank_P3 = null;
    public static Tovar TEAM_rank_C3 = null;
    public static Tovar TEAM_rank_Wund3 = null;
    public static Tovar TEAM_rank_A4 = null;
    public static Tovar TEAM_rank_P4 = null;
    public static Tovar TEAM_rank_C4 = null;
    public static Tovar TEAM_rank_Wund4 = null;
    public static Tovar TEAM_rank_A5 = null;
    public static Tovar TEAM_rank_P5 = null;
    public static Tovar TEAM_rank_C5 = null;
    public static Tovar TEAM_rank_Wund5 = null;
    /// <summary>
    /// The first item in column order that the type row gives SlotType.Guns.
    /// </summary>
    public static Tovar FirstGunInList = null;

    /// <summary>
    /// The last TowarListLoad whose Awake has run. Tovars is assigned first, so an instance reached
    /// through this field already has its list.
    /// </summary>
    public static TowarListLoad singletone;




    /// <summary>
    /// Loads the whole table synchronously, so the catalogue is ready once Awake returns. Other
    /// scripts that read it in their own Awake depend on script execution order.
    /// </summary>
    void Awake()
    {
        Tovars = GetTovars();
        singletone = this;
    }

    /// <summary>
    /// One float parser shared by the scaled rows below, which multiply its result by 10 or 100 and
    /// round to store whole numbers.
    /// </summary>
    public static float parseFloat(string s)
    {
        return CommonUtils.ParseFloat(s);
    }

    /// <summary>
    /// The ID row must be the first row the loop meets that has a known key, because every other
    /// row writes to TowarList[j - 1] and would throw on an empty list. Each call returns a new
    /// list, but the static shortcuts are not cleared. The null-guarded ones (team ranks and
    /// FirstGunInList) therefore keep the items from the first call on any later call.
    /// </summary>
    public static List<Tovar> GetTovars()
    {
        List<Tovar> TowarList = new List<Tovar>();

        H_Core.GetReplaceChar();

        string[] tmp = null;
        string[] nxt = null;
        Tovar it = null;

        // Each element is treated as one table row. Its first tab-separated cell is the row key,
        // and the cell in column j belongs to item j - 1.
        tmp = H_LoadText.LoadTextToArray("ItemsList", false);

        for (int i = 0; i < tmp.Length; i++)
        {
            // Decimal commas become dots before the split so the float parser sees dots. This
            // applies to the whole row, so a comma in a text cell such as a description is also
            // stored as a dot.
            tmp[i] = tmp[i].Replace(',', '.');

            nxt = tmp[i].Split('\t');
            // A key that matches no case is ignored. Each case ends with continue, which moves on
            // to the next row of the outer loop.
            switch (nxt[0])
            {
                #region

                // Every cell after the key becomes a new item, including an empty cell, which
                // produces an item with an empty ID.
                case "ID":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        // Defaults are set explicitly here, and any field not listed keeps
                        // whatever a new Tovar starts with. A property row whose cell is empty
                        // leaves these values in place.
                        it = new Tovar();
                        TowarList.Add(it);

                        it._ID = nxt[j];
                        it._Mass = 0;
                        it._PerkSlotCategory = 0;
                        // The item's column position. It matches the list index because items are
                        // appended in column order.
                        it._SysIndex = j - 1;

                        it._Desc = "";
                        // The buy and sell prices start at zero, and the price rows later
                        // overwrite them through Set, so every item has a price object even
                        // without a price cell.
                        it._Price = new int_z(0);
                        it._Price_SELL = new int_z(0);
                        // -1 marks an item with no numeric icon. The icon row may replace it with
                        // an index or with 0 when a file name is used.
                        it._IconID = -1;
                        it._CantThrowAway = false;
                        it._LostOnDefeat = false;
                        it._LostOnDefeatPrem = false;
                    }
                    continue;

                case "Описание":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        // Every property row below uses the same empty-cell check, so a blank cell
                        // keeps the default from the ID row or the Tovar type.
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Desc = nxt[j]; }
                    }
                    continue;

                case "Нельзя_выбросить":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        // Any non-empty text sets the flag and its content is never read, so a
                        // cell holding "0" also marks the item as one that cannot be thrown away.
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._CantThrowAway = true; }
                    }
                    continue;


                case "Теряется_если_проиграли":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._LostOnDefeat = true; }
                    }
                    continue;

                case "Теряется_если_проиграли_прем":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._LostOnDefeatPrem = true; }
                    }
                    continue;
                #endregion


                #region

                case "Иконка":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {



                            // An integer cell is taken as an icon index. If parsing fails,
                            // TryParse still writes 0 into _IconID, and the cell is treated as a
                            // texture name instead.
                            if (int.TryParse(nxt[j], out TowarList[j - 1]._IconID))
                            {

                            }
                            else
                            {

                                // Only the text before the first '|' is used as the file name, so
                                // a cell "a|b" loads texture "a".
                                string[] ttt = nxt[j].Split('|');

                                string filename = string.Empty;

                                if (ttt.Length > 0)
                                {
                                    filename = ttt[0];
                                }


                                TowarList[j - 1]._IconID_filename = filename;

                                // Finds the earliest item with this file name. When no earlier
                                // column used the same name, that item is the current one itself,
                                // because its name was assigned just above. GetIconHere therefore
                                // points at the first item that owns the texture.
                                foreach (Tovar t in TowarList)
                                {
                                    if (t._IconID_filename == filename)
                                    {
                                        TowarList[j - 1].GetIconHere = t;
                                        break;
                                    }
                                }

                                if (TowarList[j - 1].GetIconHere != null)
                                {

                                    // The texture is loaded from Resources under "Items/". The
                                    // sprite covers the whole texture and has its pivot at the
                                    // centre. Each item gets its own Sprite even when GetIconHere
                                    // points to an earlier item with the same file.
                                    var tx = Resources.Load<Texture2D>("Items/" + filename);
                                   

                                    int wdt = tx.width;
                                    int hgt = tx.height;
                                    TowarList[j - 1].spriteIcon = Sprite.Create((Texture2D)tx, new Rect(0.0f, 0.0f, wdt, hgt), new Vector2(0.5f, 0.5f));

                                }
                            }


                        }



                    }
                    continue;
                #endregion

                #region

                // Integer rows like this one use int.Parse. A cell holding a non-integer such as
                // "1.5" throws out of GetTovars, and no list is returned.
                case "Опытность":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._TeamXP = int.Parse(nxt[j]); }
                    }
                    continue;

                #endregion


                #region

                // Two separate requirement values, one for the sail row and one for the hull row,
                // each stored as the integer given in the table.
                case "Требуемая_эффективность_парус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ReqEffect_pars = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Требуемая_эффективность_корпус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ReqEffect_case = int.Parse(nxt[j]); }
                    }
                    continue;

                    #endregion

                #region

                // Mass is stored in hundredths. "1.25" becomes 125 and "0.5" becomes 50, and a
                // blank cell keeps the 0 set by the ID row.
                case "Вес":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {TowarList[j - 1]._Mass = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 100.0f);
                        }
                    }
                    continue;

                #endregion


                // Set replaces the zero price object's value created in the ID row. The sell price
                // row that follows works the same way on _Price_SELL.
                case "Цена_купить":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Price.Set(int.Parse(nxt[j])); }
                    }
                    continue;

                case "Цена_продать":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Price_SELL.Set(int.Parse(nxt[j])); }
                    }
                    continue;

                // Prices paid in other items. Each row of this key adds one such price per item,
                // so several rows give an item several entries.
                case "Цена_товар":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];

                            // Each non-empty cell appends one slot to three parallel arrays,
                            // keeping them the same length with matching indices. These arrays are
                            // read without a null check here and in the final pass over the list,
                            // so a new Tovar has to start with them allocated.
                            int index = it._Price_TOW.Length;
                            Array.Resize(ref it._Price_TOW, index + 1);
                            Array.Resize(ref it._Price_TOW_cnt, index + 1);
                            Array.Resize(ref it._Price_TOW_PostEncode, index + 1);

                            // Left null because the item it names may sit in a later column. The
                            // pass after the row loop fills it from the stored ID.
                            it._Price_TOW[index] = null;

                            // The cell format is "<item ID> <count>" with one space. For example,
                            // "Rum 3" stores "Rum" to resolve later and a count of 3. A cell
                            // without a second token throws.
                            string[] xnxt = nxt[j].Split(' ');
                            it._Price_TOW_PostEncode[index] = xnxt[0];
                            it._Price_TOW_cnt[index] = new int_z(int.Parse(xnxt[1]));
                        }
                    }
                    continue;

                case "Вероятность_лута":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._LootSearching = int.Parse(nxt[j]); }
                    }
                    continue;


                #region

                // Maps the type text of each item to a SlotType, and for some categories also
                // records particular items in the static shortcut fields.
                case "Тип":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];

                            // Set before the comparisons, so type text that matches none of them
                            // leaves the item as NONE.
                            it._Type = AWE_global.SlotType.NONE;
                            if (nxt[j] == "обычный")
                            {
                                it._Type = AWE_global.SlotType.NONE;

                                // Within the plain category, four specific IDs are also kept as
                                // shortcuts. Any other plain item is only typed.
                                if (it._ID == "leviatans_claw")
                                {
                                    LeviatansClaw = it;
                                }
                                else
                                if (it._ID == ID_skill_point)
                                {
                                    Skill_pointTowar = it;
                                }
                                else
                                if (it._ID == "Oscar")
                                {

                                    Oscar = it;
                                }
                                else
                                if (it._ID == "Rum")
                                {
                                    Rum = it;
                                }
                            }
                            else
                            if (nxt[j] == "паруса")
                            { it._Type = AWE_global.SlotType.Parus; }
                            else
                            if (nxt[j] == "пистолеты")
                            { it._Type = AWE_global.SlotType.Guns;
                                // Only the first Guns item in column order is kept, because later
                                // ones find the field already set.
                                if (FirstGunInList == null) { FirstGunInList = it; }
                            }
                            else
                            if (nxt[j] == "корпус")
                            { it._Type = AWE_global.SlotType.Case; }
                            else
                            if (nxt[j] == "подзорная") { it._Type = AWE_global.SlotType.Zoom; }
                            else
                            if (nxt[j] == "артефакт") { it._Type = AWE_global.SlotType.Artefact; }
                            else
                            if (nxt[j] == "пушки") { it._Type = AWE_global.SlotType.Canon; }
                            else
                            if (nxt[j] == "ядра") {
                                it._Type = AWE_global.SlotType.Canonballs;



                                // Three ammo IDs are kept as shortcuts. Any other ammo item is
                                // only typed as Canonballs.
                                if (it._ID == "AmmoB01_free")
                                {
                                    Free_ammo_pirates = it;
                                }
                                else
                                if (it._ID == "AmmoX01_free")
                                {
                                    Free_ammo_dominion = it;
                                }
                                else
                                if (it._ID == "AmmoK02")
                                {
                                    FreeAmmoKnippel = it;
                                }





                            }
                            else
                            if (nxt[j] == "флаг") { it._Type = AWE_global.SlotType.Flag; }
                            else
                            if (nxt[j] == "фракция") { it._Type = AWE_global.SlotType.Fraction; }
                            else
                            if (nxt[j] == "герб") { it._Type = AWE_global.SlotType.Herb; }
                            else
                            if (nxt[j] == "команда_орудий") {
                                it._Type = AWE_global.SlotType.Team_Canon;

                                // Fills the first empty rank slot. For example, four cannon team
                                // items in columns 3, 7, 9 and 12 become C1 to C4, and C5 stays
                                // null.
                                if (TEAM_rank_C1 == null) { TEAM_rank_C1 = it; } else
                                if (TEAM_rank_C2 == null) { TEAM_rank_C2 = it; } else
                                if (TEAM_rank_C3 == null) { TEAM_rank_C3 = it; } else
                                if (TEAM_rank_C4 == null) { TEAM_rank_C4 = it; } else
                                if (TEAM_rank_C5 == null) { TEAM_rank_C5 = it; } 

                            }
                            else
                            if (nxt[j] == "команда_парус")
                            {
                                it._Type = AWE_global.SlotType.Team_Parus;

                                // Same first-empty-slot fill as the cannon team, applied to sail
                                // team items.
                                if (TEAM_rank_P1 == null) { TEAM_rank_P1 = it; } else
                                if (TEAM_rank_P2 == null) { TEAM_rank_P2 = it; } else
                                if (TEAM_rank_P3 == null) { TEAM_rank_P3 = it; } else
                                if (TEAM_rank_P4 == null) { TEAM_rank_P4 = it; } else
                                if (TEAM_rank_P5 == null) { TEAM_rank_P5 = it; } 

                            }
                            else
                            if (nxt[j] == "команда_абордаж")
                            {
                                it._Type = AWE_global.SlotType.Team_Abordage;

                                // Same first-empty-slot fill, applied to boarding team items.
                                if (TEAM_rank_A1 == null) { TEAM_rank_A1 = it; } else
                                if (TEAM_rank_A2 == null) { TEAM_rank_A2 = it; } else
                                if (TEAM_rank_A3 == null) { TEAM_rank_A3 = it; } else
                                if (TEAM_rank_A4 == null) { TEAM_rank_A4 = it; } else
                                if (TEAM_rank_A5 == null) { TEAM_rank_A5 = it; } 

                            }
                            else
                            if (nxt[j]== "команда_ранен")
                            {
                                it._Type = AWE_global.SlotType.Team_wunded;

                                // Same first-empty-slot fill, applied to wounded team items.
                                if (TEAM_rank_Wund1 == null) { TEAM_rank_Wund1 = it; } else
                                if (TEAM_rank_Wund2 == null) { TEAM_rank_Wund2 = it; } else
                                if (TEAM_rank_Wund3 == null) { TEAM_rank_Wund3 = it; } else
                                if (TEAM_rank_Wund4 == null) { TEAM_rank_Wund4 = it; } else
                                if (TEAM_rank_Wund5 == null) { TEAM_rank_Wund5 = it; } 

                            }
                            else
                            if (nxt[j] == "офицер_парус") { it._Type = AWE_global.SlotType.Officer_Parus; }
                            else
                            if (nxt[j] == "офицер_абордаж") { it._Type = AWE_global.SlotType.Officer_Abordage; }
                            else
                            if (nxt[j] == "офицер_орудий") { it._Type = AWE_global.SlotType.Officer_Canon; }
                            else
                            if (nxt[j] == "раскраска_корпуса") { it._Type = AWE_global.SlotType.Case_color; }
                            else
                            if (nxt[j] == "ДЕКОР_АУРА") { it._Type = AWE_global.SlotType.decor_aura; }
                            else
                            if (nxt[j] == "ДЕКОР_ВОДА") { it._Type = AWE_global.SlotType.decor_water; }
                            else
                            if (nxt[j] == "ДЕКОР_ШЛЕЙФ") { it._Type = AWE_global.SlotType.decor_patch; }
                            else
                            if (nxt[j] == "ДЕКОР_БОРТ") { it._Type = AWE_global.SlotType.decor_bort; }
                            else
                            if (nxt[j] == "ДЕКОР_НОС") { it._Type = AWE_global.SlotType.decor_nose; }
                            else
                            if (nxt[j] == "Корабль") { it._Type = AWE_global.SlotType.SHIP; }
                            else
                            if (nxt[j] == "Очки_опыта") {
                                // XP point items share one type. Only the two IDs checked here are
                                // kept as shortcuts.
                                it._Type = AWE_global.SlotType.XP_poin;

                                if(it._ID== ID_Xp_point) { XP_pointTowar = it; }
                                else
                                if (it._ID == "iwasHere") { I_was_Here = it; }

                            }

                        }
                    }
                    continue;

                #endregion

                #region

                // Overrides the 0 set by the ID row with the table's category number.
                case "Перк_слот":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._PerkSlotCategory = int.Parse(nxt[j]); }
                    }
                    continue;

                #endregion


                #region

                // The three damage rows each store a whole number, for hull, sail and team damage
                // respectively. A cell must hold an integer for int.Parse to accept it.
                case "Урон_корпус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._damage_case = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;

                case "Урон_парус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._damage_parus = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;

                case "Урон_команд":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._damage_team = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;

                #endregion

                #region

                case "Урон_тип":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            // Damage type codes are 1 to 5 in the order these checks appear. Any
                            // other text keeps the item's existing _damage_TYPE. The checks are
                            // independent, but at most one can match a given cell.
                            if (nxt[j] == "яд") { TowarList[j - 1]._damage_TYPE = 1; } else { }
                            if (nxt[j] == "ослепление") { TowarList[j - 1]._damage_TYPE = 2; } else { }
                            if (nxt[j] == "огонь") { TowarList[j - 1]._damage_TYPE = 3; } else { }
                            if (nxt[j] == "магия") { TowarList[j - 1]._damage_TYPE = 4; } else { }
                            if (nxt[j] == "лечение") { TowarList[j - 1]._damage_TYPE = 5; } else { }
                        }
                    }
                    continue;
                #endregion


                // The number of shots stored as an integer, with the same non-empty-cell rule as
                // the other rows.
                case "Количество_выстрелов":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._CanonsShootCount = int.Parse(nxt[j]); }
                    }
                    continue;

                #region

                // The minimum and maximum come from two separate rows. Nothing here checks that
                // the minimum is not above the maximum.
                case "Абордаж_урон_мин":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._AbordDamage_min = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Абордаж_урон_макс":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._AbordDamage_max = int.Parse(nxt[j]); }
                    }
                    continue;
                #endregion


                #region

                case "Абордаж_урон_выстрел":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._AbordDmg_shoot = int.Parse(nxt[j]); }
                    }
                    continue;
                #endregion

                #region

                // This is separate from _SysIndex, which is the column position set by the ID row.
                // This field holds whatever number the table gives.
                case "SYS_index":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._UnvrsalSysIndex = int.Parse(nxt[j]); }
                    }
                    continue;
                #endregion

                #region

                case "Расширяет_трюм":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._TrumExtension = int.Parse(nxt[j]); }
                    }
                    continue;
                #endregion

                #region

                // The HP and crew rows that follow all store plain integers, one field per row
                // key, through the same column-to-item mapping.
                case "Корпус_HP":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._CaseHP = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Парус_HP":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ParuHP = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Команда_HP":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._TeamHP = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Макс_команда_чел":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._TeamMAX = int.Parse(nxt[j]); }
                    }
                    continue;
                // The three slot-count rows store how many sail, hull and cannon slots the item
                // provides.
                case "Слоты_парусов":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0) { TowarList[j - 1]._SlotParus = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Слоты_обшивки":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0) { TowarList[j - 1]._SlotCase = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Слоты_орудий":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0) { TowarList[j - 1]._SlotCanon = int.Parse(nxt[j]); }
                    }
                    continue;

                #endregion


                #region

                // Range stored as a whole number taken directly from the cell, with no scaling.
                case "Дальность":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._distance = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;
                #endregion


                #region

                // Stored in tenths, so "2.5" becomes 25. The turn speed, aiming time, scan speed
                // and artefact cooldown rows below use the same scaling.
                case "Ширина_стрельбы":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];

                            it._ShootZone_Wide = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 10.0f);
                        }
                    }
                    continue;
                // The rotation limit is stored unscaled, unlike the turn speed that follows.
                case "Поворот_макс":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            it._Rotate_limit = int.Parse(nxt[j]);
                        }
                    }
                    continue;

                case "Поворот_скорость":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            // Tenths again, so "0.3" becomes 3.
                            it._Rotate_speed = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 10.0f);
                        }
                    }
                    continue;

                case "Меткость":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            it._Precision = int.Parse(nxt[j]);
                        }
                    }
                    continue;

                case "Время_прицеливания":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            // Tenths, so "1.5" seconds of aiming becomes 15.
                            it._ShootZone_PrecisTime = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 10.0f);
                        }
                    }
                    continue;
                #endregion


                #region

                // Reload speed is stored as an integer without scaling, unlike the tenths-based
                // rows above.
                case "Скорость_перезаряд":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ReloadSpeed = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;
                #endregion


                #region

                // The armour and repair rows below each store an integer in a separate field for
                // sail, team or hull.
                case "Броня_парус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Def_pars = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Броня_команда":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Def_team = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Броня_корпус":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Def_case = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Ремонт_корпс_час":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._RepairCase = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Ремонт_парус_час":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._RepairPars = int.Parse(nxt[j]); }
                    }
                    continue;
                #endregion

                #region

                // An integer value stored per item, read the same way as the armour rows.
                case "Меткость_по_нам":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._PrecissionOnUs = int.Parse(nxt[j]); }
                    }
                    continue;

                #endregion

                #region

                // Zoom is stored as a whole number directly from the cell.
                case "Увеличение":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Zoom = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;

                case "Скорость_сканировния":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            // Tenths, so "2.5" becomes 25.
                            it._ScanSpeed = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 10.0f);
                        }
                    }
                    continue;

                case "Степень_сканирования":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            // Kept as raw text and not parsed here.
                            it._ScanPARAMS = nxt[j];
                        }
                    }
                    continue;
                #endregion

                #region

                // The speed, manoeuvrability and sail-opening rows each store the cell's integer
                // without scaling.
                case "Скорость":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Speed = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;
                #endregion


                #region

                case "Маневренность":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._Maneur = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;
                #endregion


                #region

                case "Открытие_паруса":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ParusOpening = int.Parse(nxt[j].Replace(',', '.')); }
                    }
                    continue;
                #endregion


                #region

                // The energy cost, magic reserve and power multiplier rows store integers. The
                // cooldown row below is scaled to tenths.
                case "Затрата_магии":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ArtefEnergyCost = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Магия_запас":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ArtefMagicMax = int.Parse(nxt[j]); }
                    }
                    continue;
                case "Сила_артефакта_множитель":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        { TowarList[j - 1]._ArtefMagicPow = int.Parse(nxt[j]); }
                    }
                    continue;

                case "Перезаряд_артефакта":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (nxt[j].Length > 0)
                        {
                            it = TowarList[j - 1];
                            // Tenths, so a cooldown of "12.5" becomes 125.
                            it._ArtefCulldown = Mathf.RoundToInt(TowarListLoad.parseFloat(nxt[j]) * 10.0f);
                        }
                    }
                    continue;

                #endregion


                case "Всегда_в_продаже":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (string.IsNullOrEmpty(nxt[j]) == false)
                        {
                            // Only a value of exactly 1 gives true. Any other integer, such as 0
                            // or 2, gives false, and non-numeric text throws.
                            TowarList[j - 1]._AlwaysInStock = (int.Parse(nxt[j]) == 1 ? true : false);
                        }
                    }
                    continue;

                // The cell is expected as "dd.mm-dd.mm". For example, "25.12-07.01" gives from day
                // 25 of month 12 till day 7 of month 1, stored as written with no check of their
                // order or range.
                case "Продажа_в_период_(дд.мм-дд.мм)":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (string.IsNullOrEmpty(nxt[j]) == false)
                        {



                            try
                            {
                                string[] nxt_2 = nxt[j].Split('-');

                                string[] nxt_21 = nxt_2[0].Split('.');

                                TowarList[j - 1]._AlwaysInStockFromMonth = int.Parse(nxt_21[1]);
                                TowarList[j - 1]._AlwaysInStockFromDay = int.Parse(nxt_21[0]);

                                nxt_21 = nxt_2[1].Split('.');
                                TowarList[j - 1]._AlwaysInStockTillMonth = int.Parse(nxt_21[1]);
                                TowarList[j - 1]._AlwaysInStockTillDay = int.Parse(nxt_21[0]);

                                // Set last, so it is true only when all four numbers parsed.
                                TowarList[j - 1]._AlwaysInStockSet = true;
                            }
                            catch (Exception ex)
                            {
                                // A malformed cell is logged and loading continues, but fields
                                // assigned before the failure keep their values. For example,
                                // "25.12" without a dash sets the start month and day, then throws
                                // on the missing end date, and _AlwaysInStockSet stays as it was.
                                Debug.LogError(ex);
                            }

                        }
                    }
                    continue;

                #region

                // The DLC number is stored as given. Blank cells keep the Tovar default.
                case "required_dlc":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (string.IsNullOrEmpty(nxt[j]) == false)
                        {
                            TowarList[j - 1]._RequiredDLC = int.Parse(nxt[j]);
                        }
                    }
                    continue;

                #endregion

                #region

                case "can_be_rewarded":
                    for (int j = 1; j < nxt.Length; j++)
                    {
                        if (string.IsNullOrEmpty(nxt[j]) == false)
                        {
                            // Only 1 gives true, and any other integer gives false.
                            TowarList[j - 1]._CanBeRewarded = (int.Parse(nxt[j]) == 1);
                        }
                    }
                    continue;

                #endregion
            }
        }

        // Runs after every row has been read, so a price can name an item in any column, including
        // later ones. For each stored ID it takes the first item with that ID, and an ID with no
        // match leaves its slot null. The work grows with the number of items times the total
        // number of goods-price entries.
        foreach (var element in TowarList)
        {
            if (element._Price_TOW_PostEncode.Length > 0)
            {
                for (int k = 0; k < element._Price_TOW_PostEncode.Length; k++)
                {
                    for (int j = 0; j < TowarList.Count; j++)
                    {
                        if (TowarList[j]._ID == element._Price_TOW_PostEncode[k])
                        {
                            element._Price_TOW[k] = TowarList[j];
                            break;
                        }
                    }
                }
            }
        }

        // The static shortcuts are already set at this point, but Tovars and singletone are
        // assigned only by Awake after this returns.
        return TowarList;
    }

    /// <summary>
    /// Returns the _SysIndex (the column position) of the first item whose ID matches, or -1 if
    /// none matches. It searches the instance list, so Awake must have run on this object first.
    /// </summary>
    public int GetTypeByID(String id)
    {
        foreach (Tovar element in Tovars)
        {
            if (element._ID == id)
            {
                return element._SysIndex;
            }
        }

        return -1;
    }

}
