/*
 * Moves a screen-space tag through three phases each LateUpdate: grow along GameTags' ShowCurve,
 * hold at full scale for TimeVisible, then shrink by one minus HideCurve, after which its object
 * is destroyed. Each frame it also follows its target, projected through CameraControl.MainCamera.
 * Timings, curves and the shared offset are read from GameTags.singleton every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message over an object: grows in, stays, shrinks out, with timings from GameTags.
/// </summary>
public class GameTag : MonoBehaviour
{
    public Text Text;

    private enum Phase
    {
        Showing,
        Visible,
        Hiding
    }

    private GameObject target;
    private Vector3 displayOffset;
    private Phase phase = Phase.Showing;
    private float phaseTime;
    /// <summary>
    /// Tells the first Show, which starts the grow from the curve's start, from later ones.
    /// </summary>
    private bool hasShown;

    /// <summary>
    /// On a tag already up, changes the message and restarts its visible time.
    /// </summary>
    public void Show(GameObject target, string message, Vector3 displayOffset)
    {
        this.target = target;
        this.displayOffset = displayOffset;
        if (Text != null)
        {
            Text.text = message;
        }
        else
        {
            Debug.LogWarning("No text attached to game tag: " + gameObject);
        }
        if (!hasShown)
        {
            hasShown = true;
            phase = Phase.Showing;
            phaseTime = 0f;
            transform.localScale = Vector3.one * GameTags.singleton.ShowCurve.Evaluate(0f);
        }
        else if (phase != Phase.Showing)
        {
            phase = Phase.Visible;
            phaseTime = 0f;
            transform.localScale = Vector3.one;
        }
        UpdatePosition();
    }

    void LateUpdate()
    {
        GameTags tags = GameTags.singleton;
        phaseTime += Time.deltaTime;
        if (phase == Phase.Showing && phaseTime >= tags.ShowDuration)
        {
            // Leftover time carries into the next phase: ShowDuration 0.2 and phaseTime 0.25 enter
            // Visible at 0.05, and one long frame can pass through several phases.
            phaseTime -= tags.ShowDuration;
            phase = Phase.Visible;
        }
        if (phase == Phase.Visible && phaseTime >= tags.TimeVisible)
        {
            phaseTime -= tags.TimeVisible;
            phase = Phase.Hiding;
        }
        if (phase == Phase.Hiding && phaseTime >= tags.HideDuration)
        {
            Destroy(gameObject);
            return;
        }
        float scale = 1f;
        if (phase == Phase.Showing)
        {
            scale = tags.ShowCurve.Evaluate(phaseTime / tags.ShowDuration);
        }
        else if (phase == Phase.Hiding)
        {
            scale = 1f - tags.HideCurve.Evaluate(phaseTime / tags.HideDuration);
        }
        transform.localScale = Vector3.one * scale;
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        if (target != null)
        {
            // The screen point is written into the world position; its z is the distance in front
            // of the camera.
            transform.position = CameraControl.MainCamera.WorldToScreenPoint(target.transform.position + displayOffset + GameTags.singleton.Offset);
        }
    }
}
