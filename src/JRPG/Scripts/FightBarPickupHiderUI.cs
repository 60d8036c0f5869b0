/*
 * Temporarily hides the fight pickup panel and every active fight bar, and later restores exactly
 * those objects. Hide records in static state what it switched off; Show turns only that back on
 * and forgets it, so calls must alternate Hide, then Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightBarPickupHiderUI
{
    private static List<GameObject> fightBars = new List<GameObject>();
    private static bool pickupDisabled = false;

    public static void Show()
    {
        if (pickupDisabled)
        {
            pickupDisabled = false;
            NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(true);
        }

        foreach (var fbGO in fightBars)
        {
            fbGO.SetActive(true);
        }
        fightBars.Clear();
    }

    public static void Hide()
    {
        if (NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf)
        {
            pickupDisabled = true;
            NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
        }

        fightBars.Clear();

        foreach (var fbGO in Events.Singletone.FightBAR)
        {
            if (fbGO.activeSelf)
            {
                fbGO.SetActive(false);
                fightBars.Add(fbGO);
            }
        }
    }
}
