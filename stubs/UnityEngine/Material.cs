// Stand-in for Unity's UnityEngine.Material: a named colour; nothing is drawn.
namespace UnityEngine;

public class Material : Object
{
    [field: SerializeField] public Color color { get; set; } = Color.white;

    public Material()
    {
    }

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
    }
}
