/*
 * Once per second, and never while the global map is shown, checks whether the player's ship is
 * within DetectDistance of this fort on the horizontal plane. When near, it records the fort's
 * faction as the town owner (unless already in a town) and sets the child towers friendly or
 * hostile. On leaving, it clears those marks once.
 */
using UnityEngine;

public class FortDetector : MonoBehaviour
{
    public float timer;
    public int Fraction = -1;
    public float DetectDistance = 20f;

    private bool playerNear;

    void Update()
    {
        if (NewGlobalMap.MapShowed || T_Core.MyShip == null)
            return;
        timer += Time.deltaTime;
        if (timer < 1f)
            return;
        timer = 0f;

        Vector3 delta = T_Core.MyShip.transform.position - transform.position;
        delta.y = 0f;
        // Squared distances avoid a square root. With DetectDistance 20, a ship 15 off in x and 15
        // in z gives 450, which is over 400, so it is not near.
        bool near = delta.sqrMagnitude < DetectDistance * DetectDistance;
        if (near)
        {
            playerNear = true;
            if (!Events.InTown)
                Events.InTownFortFraction = Fraction;
            Events.InFortBatllt = SetTowersFraction();
        }
        else if (playerNear)
        {
            playerNear = false;
            Events.InFortBatllt = false;
            // The owner is cleared only if it is still this fort's faction, so a mark set by
            // another fort stays.
            if (!Events.InTown && Events.InTownFortFraction == Fraction)
                Events.InTownFortFraction = -1;
        }
    }

    private bool SetTowersFraction()
    {
        SaveDataFractions fractions = SavesManager.Fractions;
        // Hostile when the ship's faction differs from the fort's, or when a faction inside the
        // saved range has a relation to the player below -250.
        bool hostile = T_Core.MyShip.FracIndex != Fraction || (Fraction < fractions.count && fractions.fractionToPlayer[Fraction].Get() < -250);
        bool anyHostileTower = false;
        foreach (Ship tower in GetComponentsInChildren<Ship>())
        {
            if (!tower.IsTower || tower.DEFEATED || tower.FracIndex >= 900 || Fraction < 0 || tower.MyShootPoints.childCount <= 1)
                continue;
            // Hostile towers take the faction plus 200 (faction 3 becomes 203), while their flag
            // keeps 3. A tower is rewritten and redrawn only when its value actually changes.
            int frac = hostile ? Fraction + 200 : Fraction;
            if (tower.FracIndex != frac)
            {
                tower.FracIndex = frac;
                tower.FlagIndex = Fraction;
                tower.SetAllayOrEnemyView();
            }
            anyHostileTower |= hostile;
        }
        return anyHostileTower;
    }
}
