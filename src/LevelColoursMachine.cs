/*
 * Runs one dial of the colour puzzle. It steps through a ring of colours and reports whether the
 * current colour matches a target set by letter. PreviousColour and NextColour move the index with
 * wraparound and turn the valve's target rotation by one segment. ShowColour then fires change
 * events and restarts a timed animation. Update drives that animation through UpdateColour until
 * ColourChangeDuration has passed. Match and mismatch events fire only when the match state flips,
 * with Start sending an initial mismatch.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ColourChangeEvent : UnityEvent<MachineColour> { }

[System.Serializable]
public class TargetLetterSetEvent : UnityEvent<string> { }

public class LevelColoursMachine : MonoBehaviour
{
    public LevelColours MainMachine;
    public LevelColoursSecret SecretMachine;

    public MachineColour[] Colours = new MachineColour[0];

    public string StartingColourId = string.Empty;
    public string TargetColourId = string.Empty;

    public bool IsMatching { get; private set; }

    public Color CurrentColour
    {
        get { return Colours[currentColourIndex].Color; }
    }

    public string CurrentColourId
    {
        get { return Colours[currentColourIndex].Id; }
    }

    private int currentColourIndex = 0;

    public Material IndicatorMaterial;

    [Header("Visuals")]
    public float ColourChangeDuration = 10;

    public AnimationCurve ColourChangeCurve = new AnimationCurve();

    public Transform Valve;
    public Vector3 RotationAxes;

    private float timeChanging = 0;
    private Color currentColour;
    private Quaternion currentValveRotation;
    private Quaternion targetValveRotation;

    [Header("Events")]
    public TargetLetterSetEvent OnTargetLetterSet = new TargetLetterSetEvent();
    public ColourChangeEvent OnColourChange = new ColourChangeEvent();
    public ColourChangeEvent OnColourMatch = new ColourChangeEvent();
    public ColourChangeEvent OnColourMismatch = new ColourChangeEvent();

    void Awake()
    {
        IsMatching = false;
        currentValveRotation = targetValveRotation = Valve.localRotation;
        // Turns the axes into one segment per colour. For example, with 4 colours and axes
        // (0,1,0), each step turns the valve 90° about Y.
        RotationAxes *= 360f / this.Colours.Length;

        if (string.IsNullOrEmpty(StartingColourId))
        {
            StartingColourId = Colours[Random.Range(0, Colours.Length)].Id;
        }

        if (string.IsNullOrEmpty(TargetColourId))
        {
            TargetColourId = Colours[0].Id;
        }

        // A random or set starting id is re-rolled as long as it equals the main password string
        // or the secret password string.
        while (StartingColourId == MainMachine.CurrentPasword || StartingColourId == SecretMachine.Password)
        {
            StartingColourId = Colours[Random.Range(0, Colours.Length)].Id;
        }

        ShowColour(StartingColourId);

        // Jumping the timer to the end makes UpdateColour show the starting colour and rotation at
        // once, with no animation on load.
        timeChanging = ColourChangeDuration;

        UpdateColour();
    }

    void Start()
    {
        // ShowColour only fires events when the match state changes from false. A machine that
        // starts mismatched would otherwise never send OnColourMismatch, so Start sends it once
        // here.
        if(!IsMatching)
        {
            SetMatching(false);
        }
    }

    void Update()
    {
        if(timeChanging < ColourChangeDuration)
        {
            timeChanging += Time.deltaTime;

            UpdateColour();
        }
    }

    void UpdateColour()
    {
        // The curve output is used unclamped, so a curve that overshoots 1 makes the valve and
        // colour overshoot too.
        float progress = ColourChangeCurve.Evaluate(timeChanging / ColourChangeDuration);

        Valve.localRotation = Quaternion.LerpUnclamped(currentValveRotation, targetValveRotation, progress);
        IndicatorMaterial.color = Color.LerpUnclamped(currentColour, CurrentColour, progress);
    }

    public void PreviousColour()
    {
        currentColourIndex--;
        // Euler angles are re-derived from the previous target each step, so the valve keeps
        // turning the same way across wraparound instead of snapping back.
        targetValveRotation = Quaternion.Euler(targetValveRotation.eulerAngles - RotationAxes);

        ShowColour();
    }

    public void NextColour()
    {
        currentColourIndex++;
        targetValveRotation = Quaternion.Euler(targetValveRotation.eulerAngles + RotationAxes);

        ShowColour();
    }

    void ShowColour(string colourId)
    {
        for (int i = 0; i < Colours.Length; i++)
        {
            if (Colours[i].Id == StartingColourId)
            {
                currentColourIndex = i;
                ShowColour();
                break;
            }
        }
    }

    void ShowColour()
    {
        // Wraps the index both ways. For example, with 3 colours, stepping forward from index 2
        // goes to 0, and stepping back from 0 goes to 2.
        if (currentColourIndex >= Colours.Length)
        {
            currentColourIndex = 0;
        }
        else if (currentColourIndex < 0)
        {
            currentColourIndex = Colours.Length - 1;
        }

        MachineColour machineColour = Colours[currentColourIndex];
        bool isMatching = machineColour.Id == TargetColourId;

        OnColourChange.Invoke(machineColour);

        if (IsMatching != isMatching)
        {
            SetMatching(isMatching);
        }

        // The colour and rotation on screen become the start of the new animation, so changing
        // colour in the middle of an animation carries on smoothly.
        currentColour = IndicatorMaterial.color;
        currentValveRotation = Valve.localRotation;
        timeChanging = 0;
    }

    void SetMatching(bool isMatching)
    {
        ColourChangeEvent colourChangeEvent = isMatching ? OnColourMatch : OnColourMismatch;

        IsMatching = isMatching;

        colourChangeEvent.Invoke(Colours[currentColourIndex]);
    }

    /// <summary>
    /// Matching is not re-checked here. IsMatching and its events update on the next ShowColour.
    /// </summary>
    public void SetTargetLetter(char letter)
    {
        TargetColourId = GetColourIdByLetter(letter);

        OnTargetLetterSet.Invoke(letter.ToString());
    }

    /// <summary>
    /// Returns the first colour whose lower-cased id starts with the letter, or an empty string if
    /// none does. The letter itself must be lower case to match.
    /// </summary>
    public string GetColourIdByLetter(char letter)
    {
        string colourId = string.Empty;

        for (int i = 0; i < Colours.Length; i++)
        {
            if (Colours[i].Id.ToLower()[0] == letter)
            {
                colourId = Colours[i].Id;
                break;
            }
        }

        return colourId;
    }

    public Color GetColourById(string colourId)
    {
        Color result = Color.clear;

        for (int i = 0; i < Colours.Length; i++)
        {
            if (Colours[i].Id == colourId)
            {
                result = Colours[i].Color;
                break;
            }
        }

        return result;
    }
}
