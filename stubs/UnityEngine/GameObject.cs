// Stand-in for Unity's UnityEngine.GameObject: components, activation (with lifecycle cascade), SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum SendMessageOptions
{
    RequireReceiver,
    DontRequireReceiver
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool dontDestroyOnLoad;
    private bool activeSelfFlag = true;

    public Transform transform { get; internal set; }
    /// <summary>
    /// Any value is stored here, while Unity logs an error for a layer outside 0 to 31.
    /// </summary>
    public int layer { get; set; }
    /// <summary>
    /// Any string is accepted here, while Unity throws when the tag is not defined in its tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool activeSelf { get { return activeSelfFlag; } }
    public GameObject gameObject { get { return this; } }

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name, params Type[] components) : this(name, true)
    {
        Type transformType = typeof(Transform);
        foreach (Type t in components)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                transformType = t;
            }
        }
        transform = (Transform)Cloner.New(transformType);
        Attach(transform);
        foreach (Type t in components)
        {
            if (!typeof(Transform).IsAssignableFrom(t))
            {
                AddComponent(t);
            }
        }
    }

    internal GameObject(string name, bool bare)
    {
        this.name = name;
        EngineHost.objects.Add(this);
    }

    internal void SetRawState(GameObject source)
    {
        activeSelfFlag = source.activeSelfFlag;
        layer = source.layer;
        tag = source.tag;
    }

    internal void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
    }

    public bool activeInHierarchy
    {
        get
        {
            return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        }
    }

    public void SetActive(bool value)
    {
        if (value == activeSelfFlag)
        {
            return;
        }
        activeSelfFlag = value;
        RefreshTree();
    }

    internal void RefreshTree()
    {
        if (EngineHost.deferDepth > 0 || destroyed)
        {
            return;
        }
        foreach (Component c in components.ToArray())
        {
            if (c is MonoBehaviour mb)
            {
                mb.Refresh();
            }
        }
        if (transform != null)
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.RefreshTree();
            }
        }
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type componentType)
    {
        foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (GetComponent(req.m_Type0) == null)
            {
                AddComponent(req.m_Type0);
            }
        }
        Component c = (Component)Cloner.New(componentType);
        Cloner.ApplyDefaults(c, 0);
        Attach(c);
        if (c is MonoBehaviour mb)
        {
            mb.Refresh();
        }
        return c;
    }

    internal void RemoveComponent(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            mb.Shutdown();
        }
        components.Remove(c);
        c.destroyed = true;
    }

    internal void DestroyNow()
    {
        if (destroyed)
        {
            return;
        }
        foreach (Component c in components.ToArray())
        {
            if (c is MonoBehaviour mb)
            {
                mb.Shutdown();
            }
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.DestroyNow();
        }
        transform.LinkParent(null);
        foreach (Component c in components)
        {
            c.destroyed = true;
        }
        destroyed = true;
        EngineHost.objects.Remove(this);
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public Component GetComponent(Type type)
    {
        return components.Find(type.IsInstanceOfType);
    }

    public T[] GetComponents<T>()
    {
        return components.OfType<T>().ToArray();
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        List<T> list = new List<T>();
        CollectInChildren(list, includeInactive);
        return list.ToArray();
    }

    private void CollectInChildren<T>(List<T> list, bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy)
        {
            return;
        }
        list.AddRange(GetComponents<T>());
        foreach (Transform child in transform.children)
        {
            child.gameObject.CollectInChildren(list, includeInactive);
        }
    }

    public T GetComponentInParent<T>()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.gameObject.activeInHierarchy)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
        }
        return default(T);
    }

    /// <summary>
    /// Only this three-argument form exists here, while Unity also offers SendMessage with just a
    /// name, or a name and a value, both using RequireReceiver.
    /// </summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options)
    {
        bool received = false;
        foreach (Component c in components.ToArray())
        {
            if (!(c is MonoBehaviour) || c.destroyed)
            {
                continue;
            }
            MethodInfo m = MonoBehaviour.FindMessage(c.GetType(), methodName, value);
            if (m != null)
            {
                received = true;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
        if (!received && options == SendMessageOptions.RequireReceiver)
        {
            Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
