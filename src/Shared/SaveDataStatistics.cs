/*
 * Holds eighteen play counters as int_z values, such as kills, gold earned, cannonballs shot and
 * missed, and escapes. They can be read by StatisticParameters, the miss rate can be computed from
 * two of them, and null fields are replaced after loading. All() lists the fields in
 * StatisticParameters order, and every read by parameter goes through it.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataStatistics
{
    public int_z HAWK_far_shoot = new int_z(0);
    public int_z RAM_hits = new int_z(0);
    public int_z SPIDER_knipp_canonb = new int_z(0);
    public int_z SNAKE_pois_canonb = new int_z(0);
    public int_z distancePassed = new int_z(0);
    public int_z questsDone = new int_z(0);
    public int_z legendsDone = new int_z(0);
    public int_z totalGold = new int_z(0);
    public int_z totalTrade = new int_z(0);
    public int_z canonballsShoot = new int_z(0);
    public int_z canonballsMiss = new int_z(0);
    public int_z kills = new int_z(0);
    public int_z lose = new int_z(0);
    public int_z abordagesTotal = new int_z(0);
    public int_z abordagesFailed = new int_z(0);
    public int_z timesEscaped = new int_z(0);
    public int_z towersDestroyed = new int_z(0);
    public int_z monstersKilled = new int_z(0);

    // Missed cannonballs, percent of those shot.
    public int CalculateStatMiss()
    {
        // With no shots the rate is 0, which also avoids dividing by zero.
        int shot = canonballsShoot.Get();
        if (shot <= 0)
            return 0;
        // For example, 7 misses out of 50 shots give 14.
        return Mathf.RoundToInt(canonballsMiss.Get() * 100f / shot);
    }

    public int GetStatisticValue(StatisticParameters parameter)
    {
        int_z[] all = All();
        int index = (int)parameter;
        // A parameter outside the eighteen entries gives 0.
        return index >= 0 && index < all.Length ? all[index].Get() : 0;
    }

    public void CheckValues()
    {
        // Only null counters are replaced with 0; existing values are kept.
        if (HAWK_far_shoot is null) HAWK_far_shoot = new int_z(0);
        if (RAM_hits is null) RAM_hits = new int_z(0);
        if (SPIDER_knipp_canonb is null) SPIDER_knipp_canonb = new int_z(0);
        if (SNAKE_pois_canonb is null) SNAKE_pois_canonb = new int_z(0);
        if (distancePassed is null) distancePassed = new int_z(0);
        if (questsDone is null) questsDone = new int_z(0);
        if (legendsDone is null) legendsDone = new int_z(0);
        if (totalGold is null) totalGold = new int_z(0);
        if (totalTrade is null) totalTrade = new int_z(0);
        if (canonballsShoot is null) canonballsShoot = new int_z(0);
        if (canonballsMiss is null) canonballsMiss = new int_z(0);
        if (kills is null) kills = new int_z(0);
        if (lose is null) lose = new int_z(0);
        if (abordagesTotal is null) abordagesTotal = new int_z(0);
        if (abordagesFailed is null) abordagesFailed = new int_z(0);
        if (timesEscaped is null) timesEscaped = new int_z(0);
        if (towersDestroyed is null) towersDestroyed = new int_z(0);
        if (monstersKilled is null) monstersKilled = new int_z(0);
    }

    // Same order as StatisticParameters.
    private int_z[] All()
    {
        // The position in this array is the StatisticParameters value, so a new counter must go in
        // its enum position here and also in CheckValues.
        return new int_z[]
        {
            HAWK_far_shoot, RAM_hits, SPIDER_knipp_canonb, SNAKE_pois_canonb, distancePassed, questsDone,
            legendsDone, totalGold, totalTrade, canonballsShoot, canonballsMiss, kills, lose, abordagesTotal,
            abordagesFailed, timesEscaped, towersDestroyed, monstersKilled
        };
    }
}
