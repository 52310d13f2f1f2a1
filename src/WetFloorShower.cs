using System;
using UnityEngine;

/// <summary>
/// A floor piece that LevelKitchen shows Delay seconds after the previous one.
/// </summary>
[Serializable]
public class WetFloorShower
{
    public GameObject Floor;
    public float Delay;
}
