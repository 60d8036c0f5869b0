using System;

[Serializable]
public class SaveDataAdvertisements
{
    public bool wasInShop;
    public int messagesHealLeft;
    public int messagesPercLeft;
    public int messagesSpeedUpLeft;
}
