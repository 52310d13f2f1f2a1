/*
 * Runs a colour-combination puzzle. A password is chosen at Awake: the one equal to
 * DefaultPassword, or a random one when DefaultPassword is empty. Its characters are given one by
 * one, by index, to ColourMachines as target letters, and events then publish the password, its
 * HUD text and the averaged target colour. Each frame, the indicator material eases toward the
 * average of the machines' current colours.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ColourPasswordSelected : UnityEvent<string> { }

[System.Serializable]
public class ColourSelected : UnityEvent<Color> { }

[System.Serializable]
public struct ColourPassword
{
    public string Password;

    [Tooltip("Will be shown in the Factory when clicking the password")]
    public string HUDText;

    public ColourPassword(string password, string hudText)
    {
        Password = password;
        HUDText = hudText;
    }
}

public class LevelColours : MonoBehaviour
{
    public LevelColoursMachine[] ColourMachines = new LevelColoursMachine[0];

    public Material IndicatorMaterial;

    public string DefaultPassword = string.Empty;
    public ColourPassword[] Passwords = new ColourPassword[0];

    private ColourPassword CurrentPassword;

    /// <summary>
    /// Read by each LevelColoursMachine during its Awake, so it reflects whatever password has been
    /// chosen by then.
    /// </summary>
    public string CurrentPasword
    {
        get { return CurrentPassword.Password; }
    }

    [Header("Visuals")]
    public float ColourChangeSpeed = 10;

    [Header("Events")]
    public ColourPasswordSelected OnPasswordSelected = new ColourPasswordSelected();
    public ColourPasswordSelected OnPasswordHUDTextSelected = new ColourPasswordSelected();
    public ColourSelected OnCombinedColourSelected = new ColourSelected();

    private Color CombinedColour;

    void Awake()
    {
        if(!string.IsNullOrEmpty(DefaultPassword))
        {
            for (int i = 0; i < Passwords.Length; i++)
            {
                if (Passwords[i].Password == DefaultPassword)
                {
                    CurrentPassword = Passwords[i];
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(DefaultPassword))
        {
            CurrentPassword = Passwords[Random.Range(0, Passwords.Length)];
        }

        UpdatePassword();
    }

    void Start()
    {
        IndicatorMaterial.color = GetCombinedColour();
    }

    void Update()
    {
        // Moves a fraction ColourChangeSpeed × deltaTime of the remaining distance each frame. For
        // example, at speed 10 and 60 fps each frame covers about a sixth of the gap.
        IndicatorMaterial.color = Color.Lerp(IndicatorMaterial.color, GetCombinedColour(), ColourChangeSpeed * Time.deltaTime);
    }

    /// <summary>
    /// A plain channel average, alpha included. For example, red (1,0,0,1) and blue (0,0,1,1)
    /// average to (0.5,0,0.5,1).
    /// </summary>
    Color GetCombinedColour()
    {
        Color combinedColour = Color.clear;

        for (int i = 0; i < ColourMachines.Length; i++)
        {
            combinedColour += ColourMachines[i].CurrentColour;
        }

        combinedColour /= ColourMachines.Length;

        return combinedColour;
    }

    /// <summary>
    /// Averages each machine's target colour, which gives the colour the indicator shows once every
    /// machine matches. A target id with no match counts as clear.
    /// </summary>
    Color GetResultColour()
    {
        Color resultColour = Color.clear;

        for (int i = 0; i < ColourMachines.Length; i++)
        {
            resultColour += ColourMachines[i].GetColourById(ColourMachines[i].TargetColourId);
        }

        resultColour /= ColourMachines.Length;

        return resultColour;
    }

    void UpdatePassword()
    {
        string password = CurrentPassword.Password;

        // Character i goes to machine i, so the password must not be longer than the machine
        // array.
        for (int i = 0; i < password.Length; i++)
        {
            ColourMachines[i].SetTargetLetter(password[i]);
        }

        OnCombinedColourSelected.Invoke(GetResultColour());
        OnPasswordSelected.Invoke(password);
        OnPasswordHUDTextSelected.Invoke(CurrentPassword.HUDText);
    }
}
