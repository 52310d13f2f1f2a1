// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer: hold materials; reading `material` first makes and
// keeps an own copy of the shared one, as Unity does. Nothing is drawn.
namespace UnityEngine;

public class Renderer : Component
{
    [field: SerializeField] public bool enabled { get; set; } = true;

    [SerializeField] private Material shared;
    [System.NonSerialized] private bool ownsInstance;

    public Material sharedMaterial
    {
        get { return shared; }
        set
        {
            shared = value;
            ownsInstance = false;
        }
    }

    public Material material
    {
        get
        {
            if (!ownsInstance)
            {
                Material copy = shared != null ? new Material(shared) : new Material();
                copy.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                shared = copy;
                ownsInstance = true;
            }
            return shared;
        }
    }
}

public class MeshRenderer : Renderer
{
}
