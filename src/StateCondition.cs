using System;
using UnityEngine;

/// <summary>
/// Holds when Object's current state has the id State. ErrorMessage and ErrorOffset are shown in
/// a game tag over the clicked object when it fails.
/// </summary>
[Serializable]
public class StateCondition
{
    public StateToggler Object;
    public string State = string.Empty;
    public string ErrorMessage = string.Empty;
    public Vector3 ErrorOffset;

    public bool IsMet()
    {
        if (Object == null)
        {
            return false;
        }

        ObjectState currentState = Object.GetState();
        return currentState != null && currentState.Id == State;
    }
}
