/*
 * Offers the buy button only in a town that has a market service. HourPass counts PayOffHours down
 * by one per call and stops at zero.
 */
using UnityEngine;

public class PartInShopManager : MonoBehaviour
{
    public static PartInShopManager Singleton;

    public int PayOffHours = 24;

    void Awake()
    {
        Singleton = this;
    }

    public bool ShouldShowBuyButton()
    {
        return Events.InTown && Events.InTown_serv_market;
    }

    public void HourPass()
    {
        if (PayOffHours > 0)
            PayOffHours--;
    }
}
