public static class H_IntEnum
{
    // Ship.LeftRightDamageCamera indices of the four look cameras.
    public enum Pirs
    {
        Look1 = 8,
        Look2 = 9,
        Look3 = 10,
        Look4 = 11,
    }

    // Children of a ship's marker.
    public enum MarkerGO
    {
        Markerprecision = 4,
        MarkerRelation = 5,
    }

    // itemWhere of the items on the ship (the hold).
    public enum Items
    {
        Ship = DataSaveItemWhere.TRUM,
    }
}
