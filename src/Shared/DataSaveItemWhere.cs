// Values of SaveDataProfile.itemWhere: 0 the ship's hold, > 0 the warehouse of the town with that SaveIndex.
public static class DataSaveItemWhere
{
    public const int TRUM = 0;
}
