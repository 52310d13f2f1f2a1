// Stand-in for Unity's UnityEngine.Material: a named colour; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;

        // Not Unity's (which takes a Shader): lets a host or test make a plain material.
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }
}
