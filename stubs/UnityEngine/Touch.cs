// Stand-in for Unity's UnityEngine.Touch and TouchPhase: one finger on a touch screen.
namespace UnityEngine;

public enum TouchPhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled
}

public struct Touch
{
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}
