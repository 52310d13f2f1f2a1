/*
 * Links a level to a state toggler, warning at Awake when no toggler is assigned.
 */
using UnityEngine;

public class TogglerTrigger : MonoBehaviour
{
  public Level TogglerLevel;
  public StateToggler Toggler;

  private void Awake()
  {
    if (Toggler == null)
    {
      Debug.LogWarning("No toggler attached to: " + gameObject);
    }
  }
}
