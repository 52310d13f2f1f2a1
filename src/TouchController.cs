using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Turns single-finger drags into one direction event per touch and two-finger pinches into the
/// "Zoom Camera" axis.
/// </summary>
public class TouchController : MonoBehaviour
{
  private bool didStartSwipe = false;
  private bool didReportSwipeDuringTouch = false;
  private Vector2 touchStartPosition;

  private bool isZooming = false;
  private float previousZoomDistance = 0.0f;

  public float SwipeThreshold = 10.0f;
  public float ZoomDampenFactor = 0.5f;
  [Header("Touch Events")]
  public UnityEvent OnSwipeLeft = new UnityEvent();
  public UnityEvent OnSwipeRight = new UnityEvent();
  public UnityEvent OnSwipeUp = new UnityEvent();
  public UnityEvent OnSwipeDown = new UnityEvent();

  private void Update()
  {
    // Handle end/start of touches
    if (Input.touchCount == 0)
    {
      didStartSwipe = false;
      previousZoomDistance = 0.0f;

      if (isZooming)
      {
        isZooming = false;
        CrossPlatformInputManager.SetAxis("Zoom Camera", 0);
      }

      return;
    }

    CheckSwipe();
    CheckZoom();
  }

  private void CheckSwipe()
  {
    // Check for single finger swipes
    if (Input.touchCount == 1)
    {
      Touch touch = Input.GetTouch(0);

      // The first frame of a touch only records where it started.
      if (!didStartSwipe)
      {
        // Record the first touch position
        didStartSwipe = true;
        didReportSwipeDuringTouch = false;
        touchStartPosition = touch.position;
      }
      else if (touch.phase == TouchPhase.Moved && !didReportSwipeDuringTouch)
      {
        UnityEvent directionEvent = null;

        // Get the delta from the touch start
        Vector2 delta = touch.position - touchStartPosition;

        // Check what direction was swiped
        if (delta.x > SwipeThreshold)
        {
          directionEvent = OnSwipeRight;
        }
        else if (delta.x < -SwipeThreshold)
        {
          directionEvent = OnSwipeLeft;
        }
        else if (delta.y > SwipeThreshold)
        {
          directionEvent = OnSwipeUp;
        }
        else if (delta.y < -SwipeThreshold)
        {
          directionEvent = OnSwipeDown;
        }

        if (directionEvent != null)
        {
          directionEvent.Invoke();
          didReportSwipeDuringTouch = true;
        }
      }
    }
    // Multi finger touches end the swipe
    else
    {
      // A swipe restarts from a fresh start position after extra fingers lift.
      didStartSwipe = false;
    }
  }

  private void CheckZoom()
  {
    if (Input.touchCount != 2)
    {
      // A lifted finger ends the pinch, so the axis rests and the next pinch starts afresh.
      previousZoomDistance = 0.0f;
      if (isZooming)
      {
        isZooming = false;
        CrossPlatformInputManager.SetAxis("Zoom Camera", 0);
      }
      return;
    }

    Touch touch1 = Input.GetTouch(0);
    Touch touch2 = Input.GetTouch(1);
    // Squared distance, so the axis grows with the square: fingers moving from 100 to 110 px apart
    // give (12100 - 10000) * 0.5 = 1050.
    float currentZoomDistance = (touch1.position - touch2.position).sqrMagnitude;

    // See if we've started zooming
    if (previousZoomDistance > 0.0f)
    {
      // Zoom the camera
      CrossPlatformInputManager.SetAxis("Zoom Camera", (currentZoomDistance - previousZoomDistance) * ZoomDampenFactor);
    }

    previousZoomDistance = currentZoomDistance;
    isZooming = true;
  }
}
