/*
 * Adds ToEnum, which converts an int to enum type T by value.
 */
using System;

public static class Int32Extensions
{
    public static T ToEnum<T>(this int value) where T : struct, Enum
    {
        return (T)Enum.ToObject(typeof(T), value);
    }
}
