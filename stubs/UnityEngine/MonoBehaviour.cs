// Stand-in for Unity's UnityEngine.MonoBehaviour: script lifecycle messages (found by reflection) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    private static readonly Dictionary<(Type, string), MethodInfo[]> messageCache = new Dictionary<(Type, string), MethodInfo[]>();
    private readonly List<Coroutine> coroutines = new List<Coroutine>();
    private bool awoken;
    private bool live;
    private bool started;
    private bool shutDown;

    internal bool IsLive { get { return live && !shutDown; } }

    internal static MethodInfo FindMessage(Type type, string name, object argument)
    {
        if (!messageCache.TryGetValue((type, name), out MethodInfo[] methods))
        {
            var found = new List<MethodInfo>();
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters));
            }
            methods = found.ToArray();
            messageCache[(type, name)] = methods;
        }
        // Prefer an overload taking the argument; else a parameterless one.
        MethodInfo withArgument = methods.FirstOrDefault(m => m.GetParameters().Length == 1
            && (argument == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)));
        return withArgument ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
    }

    private void Call(string message)
    {
        MethodInfo m = FindMessage(GetType(), message, null);
        if (m != null && m.GetParameters().Length == 0)
        {
            // DoNotWrapExceptions lets an exception thrown by the script's message reach the
            // caller unchanged, unlike Unity, which logs the exception and goes on with the other
            // scripts.
            m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    internal override void Refresh()
    {
        if (shutDown || gameObject == null || EngineHost.deferDepth > 0)
        {
            return;
        }
        if (!awoken && gameObject.activeInHierarchy)
        {
            awoken = true;
            Call("Awake");
        }
        bool active = gameObject.activeInHierarchy;
        bool want = active && enabledFlag && !shutDown;
        if (want != live)
        {
            live = want;
            Call(want ? "OnEnable" : "OnDisable");
        }
        if (!active)
        {
            StopAllCoroutines();
        }
    }

    internal void Shutdown()
    {
        if (shutDown)
        {
            return;
        }
        if (live)
        {
            live = false;
            Call("OnDisable");
        }
        shutDown = true;
        StopAllCoroutines();
        if (awoken)
        {
            Call("OnDestroy");
        }
    }

    // Runs Start first if it has not run yet, then the per-frame message.
    internal void Tick(string message)
    {
        if (!IsLive)
        {
            return;
        }
        if (!started)
        {
            started = true;
            Call("Start");
            if (!IsLive)
            {
                return;
            }
        }
        Call(message);
    }

    internal void RunCoroutines()
    {
        foreach (Coroutine c in coroutines.ToArray())
        {
            if (shutDown || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (c.IsReady())
            {
                c.Advance();
            }
            if (c.done)
            {
                coroutines.Remove(c);
            }
        }
    }

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
        {
            throw new NullReferenceException("routine is null");
        }
        if (shutDown || !gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        Coroutine c = new Coroutine(routine);
        coroutines.Add(c);
        c.Advance();
        if (c.done)
        {
            coroutines.Remove(c);
        }
        return c;
    }

    public void StopAllCoroutines()
    {
        foreach (Coroutine c in coroutines.ToArray())
        {
            c.Stop();
        }
        coroutines.Clear();
    }
}
