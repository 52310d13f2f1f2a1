// Stand-in for Unity's UnityEngine.JsonUtility: serialized fields (public or [SerializeField]) of
// [Serializable] classes and structs to and from JSON, via System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return WriteObject(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            object target = New(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonNode root;
            try
            {
                root = JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (!(root is JsonObject o))
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            ReadInto(o, objectToOverwrite);
        }

        private static IEnumerable<FieldInfo> Serialized(Type t)
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
            {
                chain.Insert(0, c);
            }
            foreach (Type c in chain)
            {
                foreach (FieldInfo f in c.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                return ElementType(e) == null && IsSerializable(e);
            }
            return !t.IsAbstract && !t.IsGenericType && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false));
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static JsonObject WriteObject(object obj)
        {
            var o = new JsonObject();
            foreach (FieldInfo f in Serialized(obj.GetType()))
            {
                o[f.Name] = Write(f.GetValue(obj), f.FieldType);
            }
            return o;
        }

        private static JsonNode Write(object value, Type t)
        {
            if (t == typeof(string))
            {
                return JsonValue.Create((string)value ?? "");
            }
            if (t.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (t == typeof(bool))
            {
                return JsonValue.Create((bool)value);
            }
            if (t == typeof(float) || t == typeof(double))
            {
                return t == typeof(float) ? JsonValue.Create((float)value) : JsonValue.Create((double)value);
            }
            if (t.IsPrimitive)
            {
                return t == typeof(char) ? JsonValue.Create((int)(char)value) : JsonValue.Create(Convert.ToInt64(value));
            }
            Type e = ElementType(t);
            if (e != null)
            {
                var a = new JsonArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        a.Add(Write(item, e));
                    }
                }
                return a;
            }
            return WriteObject(value ?? New(t));
        }

        private static void ReadInto(JsonObject o, object target)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                if (o.TryGetPropertyValue(f.Name, out JsonNode n))
                {
                    f.SetValue(target, Read(n, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object Read(JsonNode n, Type t, object current)
        {
            if (n == null)
            {
                return t == typeof(string) ? "" : current;
            }
            try
            {
                if (t == typeof(string))
                {
                    return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
                }
                if (t.IsEnum)
                {
                    return Enum.ToObject(t, n.GetValue<long>());
                }
                if (t == typeof(bool))
                {
                    return n.GetValue<bool>();
                }
                if (t.IsPrimitive)
                {
                    return t == typeof(char) ? (char)n.GetValue<int>() : Convert.ChangeType(n.GetValue<double>(), t);
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is OverflowException)
            {
                return current;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                if (!(n is JsonArray a))
                {
                    return current;
                }
                IList list = t.IsArray ? Array.CreateInstance(e, a.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < a.Count; i++)
                {
                    object item = Read(a[i], e, e.IsValueType || e == typeof(string) ? null : New(e));
                    if (e.IsValueType && item == null)
                    {
                        item = Activator.CreateInstance(e);
                    }
                    if (t.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            if (!(n is JsonObject o))
            {
                return current;
            }
            object target = current ?? New(t);
            ReadInto(o, target);
            return target;
        }

        private static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
