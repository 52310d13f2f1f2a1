using System;
using UnityEngine;

/// <summary>
/// One colour of LevelColoursMachine's cycle; Id is what the machine compares with its target.
/// </summary>
[Serializable]
public class MachineColour
{
    public string Id = string.Empty;
    public Color Color;
}
