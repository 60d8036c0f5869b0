/// <summary>
/// Holds an ID and four int arrays, each empty by default.
/// </summary>
public class Loot
{
    public string ID;
    public int[] TowarIndex = new int[0];
    public int[] TowarMin = new int[0];
    public int[] TowarMax = new int[0];
    public int[] TowarChance = new int[0];
}
