/*
 * Holds one step of a level's auto-solve sequence, set up in the Inspector, and performs it when
 * the owning level reaches it. Run can, in this order, act on a toggler through the current level,
 * rotate the camera either way and solve the current keypad. Delay is not read here; the level
 * reads it to time the gap after this step.
 */
using UnityEngine;

[System.Serializable]
public class AutoTrigger
{
    public const string NodeName = "SolveStep";

    public const string Description_Attr = "_description";
    public const string Object_Attr = "ObjectId";
    public const string Delay_Attr = "Delay";
    public const string RotateCameraCW_Attr = "RotateCameraCW";
    public const string RotateCameraCCW_Attr = "RotateCameraCCW";
    public const string SolveKeypad_Attr = "SolveKeypad";

    [Tooltip("Only used in Inspector to identify the step")]
    public string Description = string.Empty;

    public StateToggler Object;
    public float Delay;

    public bool RotateCameraCW;
    public bool RotateCameraCCW;

    public bool SolveKeypad;

    /// <summary>
    /// Each enabled action runs independently, so a step with both rotate flags set turns the
    /// camera clockwise and then counterclockwise.
    /// </summary>
    public void Run()
    {
        if (Object != null)
        {
            // The toggler goes through the current level's state rules rather than being toggled
            // directly, so a toggler the level has no rule for does nothing.
            LevelChanger.CurrentLevel.Run(Object);
        }

        if(RotateCameraCW)
        {
            CameraControl.singleton.RotateCW();
        }

        if (RotateCameraCCW)
        {
            CameraControl.singleton.RotateCCW();
        }

        if(SolveKeypad)
        {
            Keypad.SolveCurrent();
        }
    }
}
