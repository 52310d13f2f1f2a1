// Stand-in for Unity's UnityEngine.Object: identity, name, null-on-destroy comparison, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    private string objectName = "";
    internal bool destroyed;

    public virtual string name
    {
        // A destroyed object still returns its name here, whereas Unity throws a
        // MissingReferenceException when a destroyed object is accessed.
        get { return objectName; }
        set { objectName = value ?? ""; }
    }

    public override string ToString()
    {
        return (object)this == null || destroyed ? "null" : name + " (" + GetType().FullName + ")";
    }

    private static bool IsNull(Object o)
    {
        return (object)o == null || o.destroyed;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = IsNull(a);
        bool bNull = IsNull(b);
        if (aNull || bNull)
        {
            return aNull && bNull;
        }
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public static implicit operator bool(Object o)
    {
        return !IsNull(o);
    }

    public static T Instantiate<T>(T original) where T : Object
    {
        return (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return (T)Cloner.Instantiate(original, true, position, rotation);
    }

    public static void Destroy(Object obj, float t = 0f)
    {
        if (!IsNull(obj))
        {
            EngineHost.QueueDestroy(obj, Time.time + t);
        }
    }

    public static void DestroyImmediate(Object obj)
    {
        if (IsNull(obj))
        {
            return;
        }
        if (obj is GameObject go)
        {
            go.DestroyNow();
        }
        else if (obj is Transform tr)
        {
            // Destroying a Transform takes its whole GameObject with it here, whereas Unity
            // refuses to destroy a Transform component and logs an error.
            tr.gameObject.DestroyNow();
        }
        else if (obj is Component c)
        {
            c.gameObject.RemoveComponent(c);
        }
        else
        {
            obj.destroyed = true;
        }
    }

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go != null)
        {
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        List<T> found = new List<T>();
        foreach (GameObject go in EngineHost.objects.ToArray())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            if (go is T g)
            {
                found.Add(g);
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
        }
        return found.ToArray();
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        T[] all = FindObjectsOfType<T>();
        return all.Length > 0 ? all[0] : null;
    }
}
