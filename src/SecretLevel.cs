/*
 * Tracks two flags; the secret counts as found only when both are set.
 */
using UnityEngine;

public class SecretLevel : MonoBehaviour
{
  private bool isTomePulled;
  private bool didFindLeg;

  public bool DidFindSecret()
  {
    return isTomePulled && didFindLeg;
  }

  public void SetPullTome(bool isPulled)
  {
    isTomePulled = isPulled;
  }

  public void SetFindLeg(bool isFound)
  {
    didFindLeg = isFound;
  }
}
