/// <summary>
/// Static tuning values (prices, faction thresholds and points, price and speed multipliers) that
/// any code can read or change at run time.
/// </summary>
public static class AdvCnfg
{
    public static int OpenSlotPrc1 = 5000;
    public static int OpenSlotPrc2 = 15000;
    public static int PortEnterPrice = 500;
    public static int Frac_town_access = -250;
    public static int frac_points = 10;
    public static int frac_points_allay = 5;
    public static float MulPriceRepair = 0.5f;
    public static float MapSpeed_K = 1f;
    public static float Time_Speed = 2f;
}
