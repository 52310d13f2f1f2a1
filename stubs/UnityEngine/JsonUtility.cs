// Stand-in for Unity's UnityEngine.JsonUtility: the public fields (not properties, not [NonSerialized]) of
// [Serializable] classes and structs to and from JSON, via System.Text.Json.
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine;

public static class JsonUtility
{
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepSerializedFields } }
    };

    private static void KeepSerializedFields(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }
        foreach (JsonPropertyInfo p in info.Properties.ToArray())
        {
            if (!(p.AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                info.Properties.Remove(p);
            }
        }
    }

    public static string ToJson(object obj)
    {
        return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options);
    }

    // Non-JSON, or JSON that is not an object, throws ArgumentException as Unity does.
    public static T FromJson<T>(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return default(T);
        }
        try
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
        catch (JsonException e)
        {
            throw new ArgumentException("JSON parse error: " + e.Message, e);
        }
    }
}
