using UnityEngine;

/// <summary>
/// A clickable object's game tag message.
/// </summary>
public class GameTagTrigger : MonoBehaviour
{
    public string message = string.Empty;
    public Vector3 DisplayOffset;

    public void SetMessage(string newMessage)
    {
        message = newMessage;
    }
}
