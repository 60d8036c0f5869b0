/*
 * Holds an int XOR a per-instance key and converts to and from int implicitly, with a JSON
 * converter declared for it. Each constructor call advances a shared static key sequence, so
 * successive instances get new keys; Get and Set apply the key. Equality and hash codes use the
 * stored values, not the keys. The LoadOldSave methods parse one trimmed, invariant-culture line
 * into a new instance, returning 0 at the end of input and throwing on a line that is not an
 * integer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

// Obfuscated int: the value is kept XOR a key of its own, so it is not found in memory as is.
[JsonConverter(typeof(IntZConverter))]
public class int_z
{
    private static int lastKey = 0x3A5F19C7;

    private readonly int key;
    private int hidden;

    public int_z(int value)
    {
        // unchecked lets the multiply wrap around instead of throwing in a checked build.
        lastKey = unchecked(lastKey * 1103515245 + 12345);
        key = lastKey;
        hidden = value ^ key;
    }

    public int Get()
    {
        return hidden ^ key;
    }

    public void Set(int value)
    {
        hidden = value ^ key;
    }

    // Old text saves: one value a line.
    public int_z LoadOldSave(List<string> lines, ref int index)
    {
        if (index >= lines.Count)
            return new int_z(0);
        string line = lines[index];
        index++;
        return new int_z(int.Parse(line.Trim(), CultureInfo.InvariantCulture));
    }

    public int_z LoadOldSave(StreamReader reader)
    {
        string line = reader.ReadLine();
        if (line == null)
            return new int_z(0);
        return new int_z(int.Parse(line.Trim(), CultureInfo.InvariantCulture));
    }

    public static implicit operator int_z(int value)
    {
        return new int_z(value);
    }

    public static implicit operator int(int_z value)
    {
        return value.Get();
    }

    /// <summary>
    /// ++ builds a new instance, so other references to the old object keep the old value.
    /// </summary>
    public static int_z operator ++(int_z value)
    {
        return new int_z(value.Get() + 1);
    }

    public static bool operator ==(int_z a, int_z b)
    {
        if (ReferenceEquals(a, b))
            return true;
        if (a is null || b is null)
            return false;
        return a.Get() == b.Get();
    }

    public static bool operator !=(int_z a, int_z b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        int_z other = obj as int_z;
        return !(other is null) && other.Get() == Get();
    }

    public override int GetHashCode()
    {
        return Get();
    }

    public override string ToString()
    {
        return Get().ToString();
    }
}
