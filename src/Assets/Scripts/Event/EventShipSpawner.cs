/*
 * SpawnEnemyShip places each ship of a Fight step on a circle around the player. The main fleet
 * fans out around a free angle, the second fleet sits opposite it, and the event becomes the
 * current fight. AutoFight compares how long each side needs to destroy the other, scales the
 * player's HP down by the damage taken, then either rewards every hostile ship through RewardKill
 * and advances the event, or records a loss. FleetFraction and IsSecondFleet resolve each ship's
 * faction index for both paths.
 */
using System.Collections.Generic;
using UnityEngine;

// Starts a Fight step of an event: spawns its ships around the player (SpawnEnemyShip),
// or settles it at once from the strength of both sides (AutoFight, the fight bar's "auto" button).
// Fight step: param_int [3] faction of the main fleet, [4] faction of a second fleet (-1 none);
// per ship i: param_ship[i], param_loot[i], param_int_extra1[i] = its fleet (2 = the second fleet).
public static class EventShipSpawner
{
    private const float SpawnDistance = 20f;
    private const float ShipSpacingDegrees = 13f;

    public static void SpawnEnemyShip(NewEvent eve, int ex, bool mapOpened)
    {
        CMD step = eve.SCR[ex];
        if (T_Core.MyShip == null || step.param_ship.Count == 0)
            return;

        // Ships spawn 23 units away when the map is open and 32 otherwise.
        float extraDist = mapOpened ? 3f : 12f;
        float baseAngle = FindFreeAngle(Random.value * 360f, SpawnDistance + extraDist);
        bool quest = eve.HAVE_QWEST || eve.IS_LEGEND;
        Ship first = null;
        int[] placed = new int[2];

        for (int i = 0; i < step.param_ship.Count; i++)
        {
            ShipParams ship = step.param_ship[i];
            if (ship == null)
                continue;
            int fleet = IsSecondFleet(step, i) ? 1 : 0;
            int fraction = FleetFraction(eve, step, fleet == 1);
            // Successive ships of one fleet get offsets of 0, -13, +13, -26 and +26 degrees; the
            // second fleet uses the same pattern shifted by 180.
            float angle = baseAngle + fleet * 180f + (placed[fleet] % 2 == 0 ? 1 : -1) * ((placed[fleet] + 1) / 2) * ShipSpacingDegrees;
            placed[fleet]++;
            float x = T_Core.MyShip.transform.position.x + H_math.GRADsin(angle) * (SpawnDistance + extraDist);
            float z = T_Core.MyShip.transform.position.z + H_math.GRADcos(angle) * (SpawnDistance + extraDist);
            Loot loot = i < step.param_loot.Count ? step.param_loot[i] : null;

            Ship spawned = T_Core.MySelf.InitShipAsPlayer(ship, 0, fraction, x, z, angle + 180f, false, true, 0.7f, quest, false, fraction, loot);
            spawned.InitedFromHere = eve;
            // The first hostile ship becomes the aggro and vision target; it stays null if none is
            // hostile.
            if (first == null && spawned.IsEnemy)
                first = spawned;
        }

        Ship.RecalcShipList();
        NewControlling.EnemyInAGR = first;
        NewControlling.EnemyInVISION = first;
        Events.FightBarEventCurrent = eve;
        Events.Singletone.InitEventThis = eve;
        NewGlobalMap.MapTargetShowed = false;
        Events.RequestEscape = 1;
        Log.Out(Log.Lvl.GamePlayEvent, "Fight " + eve.ID + " started: " + step.param_ship.Count + " ships");
    }

    public static void AutoFight(NewEvent eve, int ex)
    {
        CMD step = eve.SCR[ex];
        Ship me = T_Core.MyShip;

        List<int> enemies = new List<int>();
        float enemyHP = 0f;
        float enemyAttack = 0f;
        for (int i = 0; i < step.param_ship.Count; i++)
        {
            ShipParams ship = step.param_ship[i];
            // Only ships whose fleet resolves to an offset index of 100 or more count as enemies;
            // ships of the player's own faction add no HP or attack.
            if (ship == null || FleetFraction(eve, step, IsSecondFleet(step, i)) < 100)
                continue;
            enemies.Add(i);
            enemyHP += ship.Base_MaxHP_Case + ship.Base_MaxHP_Team;
            enemyAttack += Attack(ship.Base_Shoot_count, ship.Base_Reload, ship.Base_Abord_min, ship.Base_Abord_max);
        }

        float myHP = me.case_HP.Get() + me.team_HP.Get();
        float myAttack = Attack(ConfigPanel.__CanonsShootCount, ConfigPanel.__ReloadSpeed, ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max);
        // Each defence point cuts incoming damage by 2.5%, capped at 22 points (55%); 10 points
        // give 0.75.
        float myDefence = 1f - Mathf.Clamp(ConfigPanel.__Def_case + ConfigPanel.__Def_team, 0, 22) * 0.025f;
        // A side with zero attack never finishes, so its time becomes float.MaxValue.
        float timeToWin = myAttack > 0f ? enemyHP / myAttack : float.MaxValue;
        float timeToLose = enemyAttack > 0f ? myHP / (enemyAttack * myDefence) : float.MaxValue;
        // A tie goes to the player.
        bool win = timeToWin <= timeToLose;

        // Example: enemyHP 300 and myAttack 10 give 30; myHP 200, enemyAttack 5 and defence 0.75
        // give 53.3, so the player wins, takes 30*5*0.75 = 112.5, and share = 0.5625.
        float received = Mathf.Min(timeToWin, timeToLose) * enemyAttack * myDefence;
        float share = myHP > 0f ? Mathf.Clamp01(received / myHP) : 1f;
        // Each HP pool keeps at least 1; the sails lose only half the share.
        me.case_HP.Set(Mathf.Max(1, Mathf.RoundToInt(me.case_HP.Get() * (1f - share))));
        me.parus_HP.Set(Mathf.Max(1, Mathf.RoundToInt(me.parus_HP.Get() * (1f - share * 0.5f))));
        me.team_HP.Set(Mathf.Max(1, Mathf.RoundToInt(me.team_HP.Get() * (1f - share))));
        me.RefreshShipDamageView();

        if (win)
        {
            foreach (int i in enemies)
                RewardKill(eve, ex, step.param_ship[i], i < step.param_loot.Count ? step.param_loot[i] : null);
            eve.Answer_FORVARD = true;
            Events.Singletone.NEW_DisablingEnablingEventsPoint(eve, true);
        }
        else
        {
            SavesManager.Statictics.lose += 1;
            NewControlling.singletone.ChangeMorale(-20, -28, -35);
            Ship.ChargeDeathPenalty();
        }
        Log.Out(Log.Lvl.GamePlayEvent, "Auto fight " + eve.ID + (win ? " won" : " lost") + ", ship case HP " + me.case_HP.Get());
    }

    private static bool IsSecondFleet(CMD step, int shipIndex)
    {
        // A missing param_int_extra1 entry, or a step with no second fleet (-1), puts the ship in
        // the main fleet.
        return step.param_int[4] != -1 && shipIndex < step.param_int_extra1.Count && step.param_int_extra1[shipIndex] == 2;
    }

    private static int FleetFraction(NewEvent eve, CMD step, bool secondFleet)
    {
        // Hostile indices are the faction plus 100 (main fleet) or plus 200 (second fleet);
        // faction 3 gives 103 or 203.
        int faction = secondFleet ? step.param_int[4] : step.param_int[3];
        int hostileFracIndex = faction + (secondFleet ? 200 : 100);
        int myFraction = T_Core.MyShip.FracIndex;
        bool ownFaction = faction == myFraction;
        // The player's own faction stays friendly when two fleets exist. With one fleet it stays
        // friendly only outside quests and legends, for a faction within range whose standing is
        // at least -250.
        if (step.param_int[4] != -1 && ownFaction)
            return myFraction;
        if (step.param_int[4] == -1 && ownFaction && !eve.HAVE_QWEST && !eve.IS_LEGEND && faction < SavesManager.Fractions.count && SavesManager.Fractions.fractionToPlayer[faction].Get() >= -250)
            return myFraction;
        return hostileFracIndex;
    }

    private static float Attack(int shootCount, int reload, int boardingMin, int boardingMax)
    {
        // Example: 4 shots, boarding 10 to 20 and reload 5 give 4*(10+15)/5 = 20; the Max(1) calls
        // keep a zero reload from dividing by zero.
        return Mathf.Max(1, shootCount) * (10f + (boardingMin + boardingMax) * 0.5f) / Mathf.Max(1, reload);
    }

    private static float FindFreeAngle(float angle, float distance)
    {
        Vector3 center = T_Core.MyShip.transform.position;
        // Up to 21 angles are tried, 7 degrees apart, with a 12-unit downward ray from height 10;
        // if every ray hits, the start angle plus 147 is returned unchecked.
        for (int tries = 0; tries <= 20; tries++)
        {
            Vector3 point = new Vector3(center.x + H_math.GRADsin(angle) * distance, 10f, center.z + H_math.GRADcos(angle) * distance);
            if (!Physics.Raycast(point, Vector3.down, 12f))
                return angle;
            angle += 7f;
        }
        return angle;
    }

    private static void RewardKill(NewEvent eve, int ex, ShipParams ship, Loot loot)
    {
        SaveDataProfile profile = SavesManager.Profile;
        SavesManager.Statictics.kills += 1;
        NewControlling.singletone.ChangeMorale(10, 8, 6);
        if (ship.XP_and_POP > 0)
            profile.ChangeXpPoints(ship.XP_and_POP, true);

        // Killing a ship of the player's own faction costs both point amounts with that faction.
        if (ship.Fraction == T_Core.MyShip.FracIndex)
        {
            SavesManager.Fractions.ChangeFrac2Player(ship.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
        }
        else
        {
            SavesManager.Fractions.ChangeFrac2Player(ship.Fraction, -AdvCnfg.frac_points);
            // Killing a ship of faction 1 gives no ally bonus.
            if (ship.Fraction != 1)
                SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
        }

        // Kill counters go to the command right after the fight, whether it is a single check or
        // the conditions of a multi-choice.
        if (ex + 1 < eve.SCR.Count)
        {
            CMD next = eve.SCR[ex + 1];
            if (next.type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                next.param_int_save += 1;
            if (next.type == CommandTypes.MultiChice)
            {
                foreach (CMD.MultiChoiceOption option in next.multiChoice)
                {
                    foreach (TaskCondition condition in option.conditions)
                    {
                        if (condition.type == TaskTypes.IfDestroyedInPreviousFight)
                            condition.counterForTask++;
                        if (condition.type == TaskTypes.IfDestroyedSpecialShipInPreviousFight && ship.ID == condition.valueName)
                            condition.counterForTask++;
                    }
                }
            }
        }
        // In each enabled event the scan starts at the current step and skips it if it is waiting.
        // It stops at the first DO or WAIT step, and only the first matching destruction check (-1
        // matches any faction) is counted.
        foreach (NewEvent other in Events.Singletone.NewEventsList)
        {
            if (other.ENABLE.Get() != 1)
                continue;
            int cur = other.EXE.Get();
            for (int i = cur; i < other.SCR.Count; i++)
            {
                if (i == cur && other.SCR[i].WAIT)
                    continue;
                if (other.SCR[i].DO || other.SCR[i].WAIT)
                    break;
                if (other.SCR[i].type == CommandTypes.IfDoneEnemyDestructions && (other.SCR[i].param_int[0] == -1 || ship.Fraction == other.SCR[i].param_int[0]))
                {
                    other.SCR[i].param_int_save += 1;
                    break;
                }
            }
        }

        if (loot == null)
            return;
        for (int i = 0; i < loot.TowarIndex.Length; i++)
        {
            // Searching raises the chance; with chance 30 and searching 10, rolls up to 40 pass.
            if (Random.Range(0f, 100f) > loot.TowarChance[i] + ConfigPanel.__LootSearching)
                continue;
            // The int overload of Random.Range excludes its maximum, so min 2 and max 5 give 2 to
            // 4.
            int count = Random.Range(loot.TowarMin[i], loot.TowarMax[i]);
            // Guaranteed items get a searching bonus in percent; a count of 20 with searching 10
            // becomes 22.
            if (loot.TowarChance[i] >= 100)
                count += Mathf.RoundToInt(count / 100f * ConfigPanel.__LootSearching);
            if (count <= 0)
                continue;
            // Index -1 pays piastres; other negative indices give nothing.
            if (loot.TowarIndex[i] >= 0)
                profile.AddTovarUNIVERSAL(loot.TowarIndex[i], count);
            else if (loot.TowarIndex[i] == -1)
                profile.ChangePiastres(count);
        }
    }
}
