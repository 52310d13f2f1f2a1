// Stand-in for Unity's UnityEngine.Light: holds its settings; nothing is lit.
namespace UnityEngine;

public class Light : Behaviour
{
    [field: SerializeField] public float intensity { get; set; } = 1f;
    [field: SerializeField] public float shadowStrength { get; set; } = 1f;
    [field: SerializeField] public Color color { get; set; } = Color.white;
}
