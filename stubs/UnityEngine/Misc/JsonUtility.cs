// Stand-in for Unity's JsonUtility: handed on to Newtonsoft.Json, serializing like Unity only public or [SerializeField] fields (not [NonSerialized] or readonly), no properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Unlike Unity, fields of a custom class or struct type are kept without checking for
            /// [Serializable], and Dictionary fields are written by Newtonsoft.Json, where Unity's
            /// JsonUtility skips both.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                            members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
