// Stand-in for Unity's serialization side of Instantiate and AddComponent: copies serialized fields, fills defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine;

internal static class Cloner
{
    /// <summary>
    /// This is the nesting limit for copied and defaulted plain classes, while Unity's serializer
    /// stops at a depth of 10.
    /// </summary>
    private const int MaxDepth = 7;
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

    public static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
    {
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        // An original that is neither a GameObject nor a Component, such as a ScriptableObject,
        // throws here, while Unity's Instantiate clones it.
        if (original == null || source == null)
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        var map = new Dictionary<Object, Object>();
        GameObject copy;
        EngineHost.deferDepth++;
        try
        {
            copy = CreateTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            if (setPose)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
        }
        finally
        {
            EngineHost.deferDepth--;
        }
        copy.RefreshTree();
        return map[original];
    }

    private static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map)
    {
        GameObject go = new GameObject(source.name, true);
        map[source] = go;
        go.SetRawState(source);
        foreach (Component c in source.components)
        {
            Component copy = (Component)New(c.GetType());
            if (c is Behaviour b)
            {
                ((Behaviour)copy).enabledFlag = b.enabledFlag;
            }
            if (c is Transform t)
            {
                Transform ct = (Transform)copy;
                ct.localPosition = t.localPosition;
                ct.localRotation = t.localRotation;
                ct.localScale = t.localScale;
                go.transform = ct;
            }
            go.Attach(copy);
            map[c] = copy;
        }
        foreach (Transform child in source.transform.children)
        {
            CreateTree(child.gameObject, map).transform.LinkParent(go.transform);
        }
        return go;
    }

    private static bool IsEngineBase(Type t)
    {
        return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform);
    }

    // Engine stand-ins keep their state in private backing fields, so all of theirs count as serialized.
    private static bool IsSerialized(FieldInfo f)
    {
        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
        {
            return false;
        }
        return f.DeclaringType.Assembly == EngineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
    }

    private static bool IsCopyableClass(Type t)
    {
        if (t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
        {
            return false;
        }
        if (t.Assembly == EngineAssembly || typeof(UnityEventBase).IsAssignableFrom(t))
        {
            return true;
        }
        return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
            && (t.Namespace == null || !t.Namespace.StartsWith("System"));
    }

    public static object New(Type t)
    {
        if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
        {
            return Activator.CreateInstance(t, true);
        }
        return RuntimeHelpers.GetUninitializedObject(t);
    }

    private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
    {
        for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (IsSerialized(f) && TryCopy(f.GetValue(source), map, depth, out object value))
                {
                    f.SetValue(target, value);
                }
            }
        }
    }

    // References into the copied hierarchy are remapped; other Object references are kept.
    private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
    {
        result = value;
        if (value == null || value is string || value.GetType().IsValueType)
        {
            return true;
        }
        if (value is Object o)
        {
            if (map.TryGetValue(o, out Object mapped))
            {
                result = mapped;
            }
            return true;
        }
        Type t = value.GetType();
        if (depth >= MaxDepth)
        {
            return false;
        }
        if (value is Array array)
        {
            Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                if (TryCopy(array.GetValue(i), map, depth + 1, out object item))
                {
                    copy.SetValue(item, i);
                }
            }
            result = copy;
            return true;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            IList copy = (IList)Activator.CreateInstance(t);
            foreach (object element in (IList)value)
            {
                copy.Add(TryCopy(element, map, depth + 1, out object item) ? item : null);
            }
            result = copy;
            return true;
        }
        if (!IsCopyableClass(t))
        {
            return false;
        }
        // The copy takes the value's runtime type, while Unity's serializer, without
        // SerializeReference, uses the field's declared type, so a derived instance would lose its
        // extra fields there.
        object instance = New(t);
        CopyFields(value, instance, map, depth + 1);
        if (value is UnityEventBase ev)
        {
            ev.CopyListenersTo((UnityEventBase)instance, map);
        }
        result = instance;
        return true;
    }

    public static void ApplyDefaults(object target, int depth)
    {
        for (Type t = target.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.DeclaringType.Assembly == EngineAssembly || !IsSerialized(f) || f.GetValue(target) != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (depth < MaxDepth && !ft.IsValueType && IsCopyableClass(ft))
                {
                    object instance = New(ft);
                    ApplyDefaults(instance, depth + 1);
                    f.SetValue(target, instance);
                }
            }
        }
    }
}
