// Stand-in for Unity's UnityEngine.TextMesh: holds the 3D text and its look; nothing is drawn.
namespace UnityEngine;

public class TextMesh : Component
{
    [field: SerializeField] public string text { get; set; } = "";
}
