// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject, forwarding lookups to it.
using System;

namespace UnityEngine;

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public override string name
    {
        // The fallback for a component with no GameObject belongs to this stub, since in Unity
        // every Component sits on one.
        get { return gameObject != null ? gameObject.name : base.name; }
        set { if (gameObject != null) gameObject.name = value; else base.name = value; }
    }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
}

public class Behaviour : Component
{
    internal bool enabledFlag = true;

    public bool enabled
    {
        get { return enabledFlag; }
        set
        {
            if (enabledFlag != value)
            {
                enabledFlag = value;
                Refresh();
            }
        }
    }

    public bool isActiveAndEnabled
    {
        get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; }
    }

    internal virtual void Refresh()
    {
    }
}
