using System;

[Serializable]
public class SaveDataPurchases
{
    public int_z dlc_unlock = new int_z(0);
    public int_z mapsPurchased = new int_z(0);
    public int_z shipsPurchased = new int_z(0);
    public int_z legendsPurchased = new int_z(0);
    public int_z fullVersionPurchased = new int_z(0);
    public int_z noAdsPurchased = new int_z(0);
    public bool wasGoldPurchased;
    public float doublePiastresTimeRemains;
    // Seconds (DateTime ticks as seconds) when the starter pack offer ends; 0 = not started.
    public double starterPackTimeStamp;

    // Purchases stay with the player over a new game; the timed bonuses of the old game end.
    public void OnResetProgress()
    {
        doublePiastresTimeRemains = 0f;
        starterPackTimeStamp = 0;
    }

    public void CheckValues()
    {
        if (dlc_unlock is null) dlc_unlock = new int_z(0);
        if (mapsPurchased is null) mapsPurchased = new int_z(0);
        if (shipsPurchased is null) shipsPurchased = new int_z(0);
        if (legendsPurchased is null) legendsPurchased = new int_z(0);
        if (fullVersionPurchased is null) fullVersionPurchased = new int_z(0);
        if (noAdsPurchased is null) noAdsPurchased = new int_z(0);
    }
}
