// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers named in ProjectSettings/TagManager.json.
namespace UnityEngine;

public struct LayerMask
{
    private int m_Mask;

    public static implicit operator int(LayerMask mask) => mask.m_Mask;

    public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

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

    public static string LayerToName(int layer)
    {
        string[] layers = ProjectSettings.LayerNames;
        return layer >= 0 && layer < layers.Length ? layers[layer] : "";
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
