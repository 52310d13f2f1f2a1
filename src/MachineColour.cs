using System;
using UnityEngine;

/// <summary>
/// One colour of LevelColoursMachine's cycle.
/// </summary>
[Serializable]
public class MachineColour
{
    public string Id = string.Empty;
    public Color Color;
}
