/// <summary>
/// Pairs a Tovar with its index; both are set once in the constructor and are read-only from
/// outside.
/// </summary>
public class TovarData
{
    public Tovar Tovar { get; private set; }
    public int TovarIndex { get; private set; }

    public TovarData(Tovar tovar, int tovarIndex)
    {
        Tovar = tovar;
        TovarIndex = tovarIndex;
    }
}
