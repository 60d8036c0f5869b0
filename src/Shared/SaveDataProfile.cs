/*
 * Keeps the player's saved progress: items as three parallel arrays, equipment slots, cash and
 * bank deposit, and the nested parts for map, skills, statistics and the rest. Item methods find a
 * stack by product index and place, add to the first matching stack or the first empty entry, and
 * unequip an entry whenever they empty it. Money methods let the deposit cover a shortfall, and
 * the weekly bank day pays off debt before adding interest. Item-list and slot lookups go through
 * ConfigPanel.Singleton and fall back to 0, null or default sizes when it is missing. CheckValues
 * must run after loading to resize the arrays and fill in missing parts.
 */
using System;
using System.Collections.Generic;
using AWE_global;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SaveDataProfile
{
    public const int ItemsCount = 1200;
    public const int SlotsCount = 64;
    public const int TotemBuffsCount = 20;
    public const int TrophiesCount = 10;
    public const int ShipsCount = 20;
    public const int FullShipHP = 10000;
    public const int MaxDeposit = 15000;
    // Weekly interest of the bank deposit, percent.
    public const int DepositInterest = 1;

    // The items: entry i holds itemCount[i] of the Tovar with _SysIndex itemProduct[i] (-1 empty),
    // at itemWhere[i] (DataSaveItemWhere.TRUM the hold, else the warehouse of the town with that SaveIndex).
    public int_z[] itemProduct = FitArray(null, ItemsCount, -1);
    /// <summary>
    /// itemProduct, itemCount and itemWhere are indexed with the same i by every method, so they
    /// must keep equal lengths; CheckValues gives all three ItemsCount entries.
    /// </summary>
    public int_z[] itemCount = FitArray(null, ItemsCount, 0);
    public int_z[] itemWhere = FitArray(null, ItemsCount, DataSaveItemWhere.TRUM);

    // Per equipment slot: the item entry equipped there, -1 none.
    public int_z[] allSlotsEqIndx = FitArray(null, SlotsCount, -1);
    /// <summary>
    /// Defaults come from DefaultPerkSlots when the object is built, so without a ConfigPanel at
    /// that moment every slot starts as bought.
    /// </summary>
    public bool[] buyedPerkSlots = DefaultPerkSlots(SlotsCount);
    public int_z[] totemBuffs = FitArray(null, TotemBuffsCount, 0);
    public int_z[] trophyCounter = FitArray(null, TrophiesCount, 0);
    // Per ship (CaseIndex - 1).
    public int_z[] shipCaseHP = FitArray(null, ShipsCount, FullShipHP);
    /// <summary>
    /// Indexed like shipCaseHP.
    /// </summary>
    public int_z[] shipSailsHP = FitArray(null, ShipsCount, FullShipHP);

    /// <summary>
    /// Can go below 0 only when ChangePiastres is allowed to create debt; CalculateDeposit pays
    /// such debt from the deposit.
    /// </summary>
    public int_z piastresAmount = new int_z(0);
    public int_z depositAmount = new int_z(0);
    public int currentArtefactPower;
    public int teamPay;
    public int morale = 100;
    public int selectedAmunition_index;
    public int respawnMap = -1;
    public float respawnPosX;
    public float respawnPosY;
    public float respawnRotation;
    public string lastVisitedTown = string.Empty;
    public string playerName = string.Empty;
    public DateTime saveDate;
    public DateTime lastTimeGhostShipsGenerate;
    public DateTime nextGhostShipsUpdateTime;
    public bool tutorialFinished;
    public bool tutorialAsked;
    public bool isLegendsFixed;
    public bool dlcLanding;
    public bool dlcChine;
    public bool dlcTown;

    public SaveDataMap map = new SaveDataMap();
    public SaveDataSkills skills = new SaveDataSkills();
    public SaveDataStatistics statistics = new SaveDataStatistics();
    public SaveDataFractions fractions = new SaveDataFractions();
    public SaveDataAnalitics analitics = new SaveDataAnalitics();
    public SaveDataPurchases purchases = new SaveDataPurchases();
    public SaveDataAchievements achievements = new SaveDataAchievements();
    public SaveDataAdvertisements advertisements = new SaveDataAdvertisements();
    public SaveDataTown town = new SaveDataTown();

    // Mass of the items in the hold, x100 (as Tovar._Mass).
    [JsonIgnore]
    public int Mass
    {
        get
        {
            // Without the item list the mass is 0. Entries whose product index falls outside the
            // list are skipped, and three crates of _Mass 150 add 450.
            List<Tovar> tovars = TovarList();
            if (tovars == null)
                return 0;
            int mass = 0;
            for (int i = 0; i < itemProduct.Length; i++)
            {
                int product = itemProduct[i].Get();
                if (product >= 0 && product < tovars.Count && itemCount[i].Get() > 0 && itemWhere[i].Get() == DataSaveItemWhere.TRUM)
                    mass += tovars[product]._Mass * itemCount[i].Get();
            }
            return mass;
        }
    }

    // Capacity of the hold given by the equipment (ConfigPanel.CalculateShipParametrs).
    [JsonIgnore]
    public int TrumExtension
    {
        get { return ConfigPanel.__TrumExtension; }
    }

    /// <summary>
    /// Sums every matching entry instead of stopping at the first, so several stacks of one item at
    /// one place are counted together. It needs no item list and returns 0 when nothing matches.
    /// </summary>
    public int GetTowarCountUNIVERSAL(int sys, int where = DataSaveItemWhere.TRUM)
    {
        int count = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() == sys && itemWhere[i].Get() == where && itemCount[i].Get() > 0)
                count += itemCount[i].Get();
        }
        return count;
    }

    // Count in the hold of the item with that _ID.
    public int GetTowarCountUNIVERSAL(string id)
    {
        List<Tovar> tovars = TovarList();
        if (tovars == null)
            return 0;
        // Takes the first item with that _ID and counts only what is in the hold. An unknown ID
        // gives 0.
        Tovar tovar = tovars.Find(t => t._ID == id);
        return tovar == null ? 0 : GetTowarCountUNIVERSAL(tovar._SysIndex);
    }

    public int GetTowarCountTypeUNIVERSAL(SlotType type, int where = DataSaveItemWhere.TRUM)
    {
        // Filtering by type needs the item list, so without a ConfigPanel the result is 0.
        List<Tovar> tovars = TovarList();
        if (tovars == null)
            return 0;
        int count = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            int product = itemProduct[i].Get();
            if (product >= 0 && product < tovars.Count && itemWhere[i].Get() == where && itemCount[i].Get() > 0 && tovars[product]._Type == type)
                count += itemCount[i].Get();
        }
        return count;
    }

    // Experience of the crew of that type: count x Tovar._TeamXP.
    public int GetTowarCountAsTeamXP(SlotType type, int where)
    {
        List<Tovar> tovars = TovarList();
        if (tovars == null)
            return 0;
        int xp = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            int product = itemProduct[i].Get();
            if (product >= 0 && product < tovars.Count && itemWhere[i].Get() == where && itemCount[i].Get() > 0 && tovars[product]._Type == type)
                xp += itemCount[i].Get() * tovars[product]._TeamXP;
        }
        return xp;
    }

    // Adds count of the item at where: onto its stack there, else into an empty entry; a negative count removes.
    // silent: no warning when it cannot; refreshHold: redraw the hold and warehouse categories.
    public bool AddTovarUNIVERSAL(int sys, int count = 1, int where = DataSaveItemWhere.TRUM, bool silent = false, bool refreshHold = false)
    {
        // A negative count is turned into a removal, so -3 removes 3. A count of 0 succeeds
        // whenever sys is valid.
        bool done = count < 0 ? RemoveItems(sys, -count, where) : AddItems(sys, count, where);
        if (!done && !silent)
            Debug.LogWarning("AddTovarUNIVERSAL: cannot change item " + sys + " by " + count + " at " + where);
        // The views are refreshed even when the change failed.
        if (refreshHold)
            RefreshHoldView();
        return done;
    }

    // Removes count of the item at where; false (after removing what there was) when there was less.
    public bool DecTowarUNIVERSAL(int sys, int count = 1, int where = DataSaveItemWhere.TRUM)
    {
        // Unlike AddTovarUNIVERSAL, this logs no warning and never refreshes the hold view.
        return count < 0 ? AddItems(sys, -count, where) : RemoveItems(sys, count, where);
    }

    public bool IsEnoughPiastres(int price, bool useCredit = false)
    {
        int available = piastresAmount.Get();
        // Only a positive deposit can help. With cash 100 and deposit 50, a price of 120 passes
        // with credit and fails without it.
        if (useCredit)
            available += Math.Max(0, depositAmount.Get());
        return available >= price;
    }

    // delta > 0 earns, < 0 pays. A payment beyond the cash is refused (false; showError: the "no gold" message),
    // unless useCredit takes the rest from the deposit or canGetInDebt lets the cash go below 0.
    // addToEarned: a gain counts in statistics.totalGold. is_visual_ONLY: a plain wallet change (no message, no statistics).
    public bool ChangePiastres(int delta, bool showError = true, bool addToEarned = true, bool canGetInDebt = false, bool useCredit = true, bool is_visual_ONLY = false)
    {
        // The wallet still changes here; only the message and the earned-gold count are turned
        // off.
        if (is_visual_ONLY)
        {
            showError = false;
            addToEarned = false;
        }

        int cash = piastresAmount.Get() + delta;
        // Example: cash 100, deposit 500, delta -300 gives -200; the deposit covers it, so the
        // deposit becomes 300 and the cash 0. With a deposit of 150 the payment is refused and
        // nothing changes. With canGetInDebt the cash is simply stored as -200.
        if (delta < 0 && cash < 0 && !canGetInDebt)
        {
            int credit = useCredit ? Math.Max(0, depositAmount.Get()) : 0;
            if (cash + credit < 0)
            {
                if (showError)
                    ConfigPanel.NotEnoughtPiastrsMessage();
                return false;
            }
            // cash is negative here, so adding it takes the shortfall out of the deposit.
            depositAmount.Set(depositAmount.Get() + cash);
            cash = 0;
        }

        piastresAmount.Set(cash);
        // Only gains are counted, so payments never lower totalGold.
        if (delta > 0 && addToEarned)
            statistics.totalGold.Set(statistics.totalGold.Get() + delta);
        // The view is refreshed only on success; a refused payment returns before this.
        RefreshPiastresView();
        return true;
    }

    // Experience points are the item TowarListLoad.XP_pointTowar in the hold.
    public void ChangeXpPoints(int delta, bool notify)
    {
        Tovar xp = TowarListLoad.XP_pointTowar;
        if (xp == null || delta == 0)
            return;

        // Results are ignored: adding is silent, and a removal larger than the stock just empties
        // it.
        if (delta > 0)
            AddTovarUNIVERSAL(xp._SysIndex, delta, DataSaveItemWhere.TRUM, true);
        else
            DecTowarUNIVERSAL(xp._SysIndex, -delta, DataSaveItemWhere.TRUM);

        if (notify)
        {
            Sprite icon = H_Notify.singletone != null ? H_Notify.singletone.XP_Icon : null;
            // A negative number already prints its minus sign, so the text is "+5" or "-5".
            H_Notify.AddNotify(icon, 3f, false, (delta > 0 ? "+" : "") + delta.ToString(), false, delta < 0, delta > 0, -1, false);
        }

        if (ConfigPanel.Singleton != null)
            ConfigPanel.Singleton.RefreshXpPointsView();
    }

    public void RefreshPiastresView()
    {
        ConfigPanel panel = ConfigPanel.Singleton;
        if (panel == null)
            return;
        // Only the cash is shown; the deposit is not part of this text.
        string text = piastresAmount.Get().ToString();
        if (panel.PiastrOutputPC != null)
            panel.PiastrOutputPC.text = text;
        if (panel.PiastrOutputMobile != null)
            panel.PiastrOutputMobile.text = text;
    }

    // Weekly bank day: the deposit pays a debt of cash, then earns its interest (up to MaxDeposit).
    public void CalculateDeposit()
    {
        int deposit = depositAmount.Get();
        int cash = piastresAmount.Get();
        // Debt is paid before interest. Cash -300 with deposit 1000 leaves deposit 700 and cash 0,
        // and 1% interest then makes it 707.
        if (cash < 0 && deposit > 0)
        {
            int paid = Math.Min(-cash, deposit);
            deposit -= paid;
            piastresAmount.Set(cash + paid);
        }
        if (deposit > 0 && deposit < MaxDeposit)
            deposit = Math.Min(MaxDeposit, deposit + deposit * DepositInterest / 100);
        depositAmount.Set(deposit);
        RefreshPiastresView();
    }

    // Makes a loaded or new profile whole: missing parts and arrays of other lengths (older saves).
    public void CheckValues()
    {
        itemProduct = FitArray(itemProduct, ItemsCount, -1);
        itemCount = FitArray(itemCount, ItemsCount, 0);
        itemWhere = FitArray(itemWhere, ItemsCount, DataSaveItemWhere.TRUM);

        // At least SlotsCount, or more if the equipment window defines more slots.
        int slots = SlotsLength();
        allSlotsEqIndx = FitArray(allSlotsEqIndx, slots, -1);
        // The perk-slot array only grows. Saved values are copied over the fresh defaults, and a
        // longer saved array is kept as it is.
        if (buyedPerkSlots == null || buyedPerkSlots.Length < slots)
        {
            bool[] perkSlots = DefaultPerkSlots(slots);
            if (buyedPerkSlots != null)
                Array.Copy(buyedPerkSlots, perkSlots, buyedPerkSlots.Length);
            buyedPerkSlots = perkSlots;
        }
        totemBuffs = FitArray(totemBuffs, TotemBuffsCount, 0);
        trophyCounter = FitArray(trophyCounter, TrophiesCount, 0);
        shipCaseHP = FitArray(shipCaseHP, ShipsCount, FullShipHP);
        shipSailsHP = FitArray(shipSailsHP, ShipsCount, FullShipHP);

        if (piastresAmount is null) piastresAmount = new int_z(0);
        if (depositAmount is null) depositAmount = new int_z(0);
        if (lastVisitedTown == null) lastVisitedTown = string.Empty;
        if (playerName == null) playerName = string.Empty;

        // Missing parts are created before the CheckValues calls below, so none of those calls
        // sees null; analitics and advertisements are created but not checked.
        if (map == null) map = new SaveDataMap();
        if (skills == null) skills = new SaveDataSkills();
        if (statistics == null) statistics = new SaveDataStatistics();
        if (fractions == null) fractions = new SaveDataFractions();
        if (analitics == null) analitics = new SaveDataAnalitics();
        if (purchases == null) purchases = new SaveDataPurchases();
        if (achievements == null) achievements = new SaveDataAchievements();
        if (advertisements == null) advertisements = new SaveDataAdvertisements();
        if (town == null) town = new SaveDataTown();
        map.CheckValues();
        skills.CheckValues();
        statistics.CheckValues();
        fractions.CheckValues();
        purchases.CheckValues();
        achievements.CheckValues();
        town.CheckValues();

        // Runs after the item arrays are resized, so a slot pointing past them is reset to -1,
        // while -1 itself is kept.
        for (int i = 0; i < allSlotsEqIndx.Length; i++)
        {
            int entry = allSlotsEqIndx[i].Get();
            if (entry < -1 || entry >= itemProduct.Length)
                allSlotsEqIndx[i].Set(-1);
        }
    }

    // An array of that length: the old values kept (nulls replaced), the new ones set to value, each its own int_z.
    public static int_z[] FitArray(int_z[] array, int length, int value)
    {
        if (array != null && array.Length == length && Array.TrueForAll(array, v => !(v is null)))
            return array;
        int_z[] result = new int_z[length];
        for (int i = 0; i < length; i++)
            result[i] = array != null && i < array.Length && !(array[i] is null) ? array[i] : new int_z(value);
        return result;
    }

    private bool AddItems(int sys, int count, int where)
    {
        List<Tovar> tovars = TovarList();
        // Without an item list the upper bound of sys cannot be checked, so only negative values
        // are refused.
        if (sys < 0 || where < 0 || (tovars != null && sys >= tovars.Count))
            return false;
        if (count == 0)
            return true;

        int empty = -1;
        // One pass both adds to the first existing stack at that place and remembers the first
        // empty entry in case none exists. When the arrays are full the method returns false.
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (IsEmptyEntry(i))
            {
                if (empty < 0)
                    empty = i;
            }
            else if (itemProduct[i].Get() == sys && itemWhere[i].Get() == where)
            {
                itemCount[i].Set(itemCount[i].Get() + count);
                return true;
            }
        }

        if (empty < 0)
            return false;
        // Clearing first unequips any slot still pointing at this empty entry, so the new item
        // does not appear equipped.
        ClearEntry(empty);
        itemProduct[empty].Set(sys);
        itemCount[empty].Set(count);
        itemWhere[empty].Set(where);
        return true;
    }

    private bool RemoveItems(int sys, int count, int where)
    {
        // Takes from matching entries in index order. With stacks of 2 and 3, removing 4 empties
        // the first and leaves 1 in the second (true); removing 6 empties both and returns false.
        // A count of 0 returns true.
        int left = count;
        for (int i = 0; i < itemProduct.Length && left > 0; i++)
        {
            if (IsEmptyEntry(i) || itemProduct[i].Get() != sys || itemWhere[i].Get() != where)
                continue;
            int taken = Math.Min(left, itemCount[i].Get());
            itemCount[i].Set(itemCount[i].Get() - taken);
            left -= taken;
            if (itemCount[i].Get() <= 0)
                ClearEntry(i);
        }
        return left == 0;
    }

    private bool IsEmptyEntry(int i)
    {
        // An entry with a product but a count of 0 or less also counts as empty, so it can be
        // reused.
        return itemProduct[i].Get() < 0 || itemCount[i].Get() <= 0;
    }

    // Empties entry i; a slot that had it equipped is left empty.
    private void ClearEntry(int i)
    {
        // The place resets to the hold so that an empty entry always has the same values.
        itemProduct[i].Set(-1);
        itemCount[i].Set(0);
        itemWhere[i].Set(DataSaveItemWhere.TRUM);
        for (int s = 0; s < allSlotsEqIndx.Length; s++)
        {
            if (allSlotsEqIndx[s].Get() == i)
                allSlotsEqIndx[s].Set(-1);
        }
    }

    private static void RefreshHoldView()
    {
        Trum_managment_new hold = Trum_managment_new.singletone;
        // Only a hold view that is active gets redrawn.
        if (hold != null && hold.isActiveAndEnabled)
        {
            hold.RefreshTrum();
            hold.RefreshStorage();
        }
    }

    private static List<Tovar> TovarList()
    {
        ConfigPanel panel = ConfigPanel.Singleton;
        if (panel == null || panel.TowarListLoad == null)
            return null;
        return panel.TowarListLoad.Tovars;
    }

    private static int SlotsLength()
    {
        ConfigPanel panel = ConfigPanel.Singleton;
        if (panel == null || panel.AllSlots_New == null)
            return SlotsCount;
        // Never smaller than SlotsCount, so a window with fewer slots cannot shrink the saved
        // arrays.
        return Math.Max(SlotsCount, panel.AllSlots_New.Length);
    }

    // Bought at start: every slot but the perk sub-slots (officer slots excepted), as the equipment window defines them.
    private static bool[] DefaultPerkSlots(int length)
    {
        bool[] bought = new bool[length];
        EquipSlot_new[] slots = ConfigPanel.Singleton != null ? ConfigPanel.Singleton.AllSlots_New : null;
        for (int i = 0; i < length; i++)
        {
            // Slots beyond the window's list, null slots, and all slots when there is no panel
            // stay marked as bought.
            bought[i] = true;
            if (slots == null || i >= slots.Length || slots[i] == null)
                continue;
            EquipSlot_new slot = slots[i];
            // A slot counts as a perk slot when either of its perk links equals its own
            // Auto_InedxNumber; officer slots of any of the three kinds stay bought even then.
            bool perkSlot = slot.MyPerkLink_1 == slot.Auto_InedxNumber || slot.MyPerkLink_2 == slot.Auto_InedxNumber;
            bool officer = slot.EquipType == SlotType.Officer_Abordage || slot.EquipType == SlotType.Officer_Canon || slot.EquipType == SlotType.Officer_Parus;
            bought[i] = !perkSlot || officer;
        }
        return bought;
    }
}
