/*
 * A generic serializable pair with two public, writable fields, Key and Value.
 */
using System;

[Serializable]
public class KeyValuePairClass<K, V>
{
    public K Key;
    public V Value;
}
