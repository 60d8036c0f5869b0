/*
 * Lets Newtonsoft.Json store an int_z as a plain JSON number: writing emits Get(), and reading
 * either sets the number into an existing instance or builds a new one.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class IntZConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue((value as int_z).Get());
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Convert.ToInt32 also accepts the Int64 the reader yields for JSON integers.
        int value = Convert.ToInt32(reader.Value);
        if (existingValue != null)
        {
            (existingValue as int_z).Set(value);
            return existingValue;
        }
        else
            return new int_z(value);
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(int_z);
    }
}
