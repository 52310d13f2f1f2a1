using System;
using UnityEngine;

/// <summary>
/// Holds when Object is in State; else ErrorMessage is shown over the clicked object.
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
        ObjectState currentState = Object != null ? Object.GetState() : null;
        return currentState != null && currentState.Id == State;
    }
}
