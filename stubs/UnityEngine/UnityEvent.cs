// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityEvent<T0,T1>, UnityAction): runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
    [NonSerialized]
    private List<Delegate> listeners;

    private List<Delegate> Listeners
    {
        get { return listeners ?? (listeners = new List<Delegate>()); }
    }

    protected void Add(Delegate listener)
    {
        if (listener != null)
        {
            Listeners.Add(listener);
        }
    }

    protected void Remove(Delegate listener)
    {
        // Only the most recently added matching listener is removed here, whereas Unity's
        // RemoveListener takes out every registration of that listener.
        int index = Listeners.LastIndexOf(listener);
        if (index >= 0)
        {
            listeners.RemoveAt(index);
        }
    }

    // A snapshot, so listeners added or removed while invoking don't disturb the running Invoke.
    protected Delegate[] Snapshot()
    {
        return Listeners.ToArray();
    }

    internal void CopyListenersTo(UnityEventBase target, Dictionary<Object, Object> map)
    {
        target.listeners = new List<Delegate>();
        foreach (Delegate d in Listeners)
        {
            Object mapped;
            if (d.Target is Object o && map.TryGetValue(o, out mapped))
            {
                target.listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
            }
            else
            {
                target.listeners.Add(d);
            }
        }
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) { Add(call); }
    public void RemoveListener(UnityAction call) { Remove(call); }

    public void Invoke()
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction)d)();
        }
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    /// <summary>
    /// This stub's UnityEvent&lt;T0&gt; has no RemoveListener, which Unity's UnityEvent&lt;T0&gt;
    /// does have.
    /// </summary>
    public void AddListener(UnityAction<T0> call) { Add(call); }

    public void Invoke(T0 arg0)
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction<T0>)d)(arg0);
        }
    }
}

[Serializable]
public class UnityEvent<T0, T1> : UnityEventBase
{
    public void AddListener(UnityAction<T0, T1> call) { Add(call); }

    public void Invoke(T0 arg0, T1 arg1)
    {
        foreach (Delegate d in Snapshot())
        {
            ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
