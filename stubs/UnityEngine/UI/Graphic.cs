// Stand-in for Unity's UnityEngine.UI.Graphic, Text and CanvasScaler: UI elements hold their values; nothing is
// drawn. A Graphic's screen rectangle (RectTransform world corners) is what EventSystem hit-tests.
namespace UnityEngine.UI;

public class Graphic : MonoBehaviour
{
    [field: SerializeField] public Color color { get; set; } = Color.white;
    [field: SerializeField] public bool raycastTarget { get; set; } = true;

    public RectTransform rectTransform { get { return transform as RectTransform; } }
}

public class Text : Graphic
{
    [field: SerializeField] public string text { get; set; } = "";
}

public class CanvasScaler : MonoBehaviour
{
}
