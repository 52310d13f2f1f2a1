using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A level rule: a click on Object (or any run of the level when Object is null) invokes OnRun
/// when every condition holds.
/// </summary>
[Serializable]
public class StateChanger
{
    public StateToggler Object;
    public List<StateCondition> Conditions = new List<StateCondition>();
    public UnityEvent OnRun = new UnityEvent();

    public void Init()
    {
        for (int i = 0; i < Conditions.Count; i++)
        {
            if (Conditions[i].Object == null)
            {
                Debug.LogWarning("No toggler attached to condition " + i + " of state changer: " + (Object != null ? Object.gameObject.ToString() : "(no object)"));
            }
        }
    }

    /// <summary>
    /// Failed conditions are added to failedConditions in order; OnRun is invoked only when none fails.
    /// </summary>
    public bool Run(List<StateCondition> failedConditions)
    {
        bool allMet = true;

        for (int i = 0; i < Conditions.Count; i++)
        {
            if (!Conditions[i].IsMet())
            {
                allMet = false;
                failedConditions.Add(Conditions[i]);
            }
        }

        if (allMet)
        {
            OnRun.Invoke();
        }

        return allMet;
    }
}
