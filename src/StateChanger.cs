/*
 * Init only warns about conditions without a toggler; a condition like that is never met. Run
 * checks every condition instead of stopping at the first one that fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A level rule: a click on Object (any click when null) runs OnRun if all conditions hold.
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
    /// Appends each unmet condition to the caller's list without clearing it, and invokes OnRun
    /// only when none failed; with no conditions it always runs.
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
