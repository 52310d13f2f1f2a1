// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers named in ProjectSettings/TagManager.json.
namespace UnityEngine;

public struct LayerMask
{
    public static int NameToLayer(string layerName)
    {
        string[] layers = ProjectSettings.LayerNames;
        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i] != "" && layers[i] == layerName)
            {
                return i;
            }
        }
        return -1;
    }

    public static int GetMask(params string[] layerNames)
    {
        int mask = 0;
        foreach (string name in layerNames)
        {
            int layer = NameToLayer(name);
            if (layer >= 0)
            {
                mask |= 1 << layer;
            }
        }
        return mask;
    }
}
