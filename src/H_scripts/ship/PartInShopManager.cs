using UnityEngine;

public class PartInShopManager : MonoBehaviour
{
    public static PartInShopManager Singleton;

    public int PayOffHours = 24;
    public int PayOffPeriod = 24;
    public int IncomePerPart = 100;
    public int MaxParts = 1;
    public int PartsOwned;

    void Awake()
    {
        Singleton = this;
    }

    public bool ShouldShowBuyButton()
    {
        return Events.InTown && Events.InTown_serv_market && PartsOwned < MaxParts;
    }

    public void HourPass()
    {
        if (PartsOwned <= 0)
            return;
        PayOffHours--;
        if (PayOffHours > 0)
            return;
        PayOffHours = PayOffPeriod;
        SavesManager.Profile.ChangePiastres(IncomePerPart * PartsOwned);
    }
}
