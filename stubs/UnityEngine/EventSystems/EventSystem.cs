// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: tells whether the pointer is over an active UI element
// (overlay canvas: a RectTransform's world position is in screen pixels).
namespace UnityEngine.EventSystems;

public class EventSystem : MonoBehaviour
{
    public static EventSystem current { get; set; }

    private readonly Vector3[] corners = new Vector3[4];

    private void OnEnable()
    {
        current = this;
    }

    private void OnDisable()
    {
        if (current == this)
        {
            current = null;
        }
    }

    // True while Input.mousePosition lies inside an active, enabled Graphic that takes raycasts.
    public bool IsPointerOverGameObject()
    {
        Vector3 m = Input.mousePosition;
        foreach (UI.Graphic g in Object.FindObjectsOfType<UI.Graphic>())
        {
            RectTransform rt = g.rectTransform;
            if (!g.enabled || !g.raycastTarget || rt == null || !g.gameObject.activeInHierarchy)
            {
                continue;
            }
            rt.GetWorldCorners(corners);
            float minX = corners[0].x, maxX = corners[0].x, minY = corners[0].y, maxY = corners[0].y;
            for (int i = 1; i < 4; i++)
            {
                minX = System.Math.Min(minX, corners[i].x);
                maxX = System.Math.Max(maxX, corners[i].x);
                minY = System.Math.Min(minY, corners[i].y);
                maxY = System.Math.Max(maxY, corners[i].y);
            }
            if (m.x >= minX && m.x <= maxX && m.y >= minY && m.y <= maxY)
            {
                return true;
            }
        }
        return false;
    }
}
