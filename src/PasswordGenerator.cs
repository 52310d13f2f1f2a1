/*
 * Supplies a password, random unless one is preset, announces it through OnGenerated, and turns
 * the keypad's result into a success or failure event. ShowKeypad subscribes to the keypad, and
 * the keypad's hide callback reports the outcome and removes both listeners, so each ShowKeypad is
 * answered once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Unity serializes a generic UnityEvent only through a concrete subclass like this, so string
/// listeners can be set in the inspector.
/// </summary>
[System.Serializable]
public class PasswordGenerated : UnityEvent<string> {}

public class PasswordGenerator : MonoBehaviour {
    public int PasswordLength = 4;
    public string Password = string.Empty;
    public Transform OriginForKeypad;
    public PasswordType PasswordType;
    public Keypad keypad;

    [Header("Events")]
    public PasswordGenerated OnGenerated = new PasswordGenerated();
    public UnityEvent OnSuccess = new UnityEvent();
    public UnityEvent OnFailure = new UnityEvent();
    
    private bool didSucceed;
    
    // These can be updated to include different characters.
    static Dictionary<PasswordType, string> PasswordTypeCharacters = new Dictionary<PasswordType, string> {
        { PasswordType.Numeric, "0123456789" },
        { PasswordType.Alpha, "abcdefghijklmnopqrstuvwxyz" },
        { PasswordType.AlphaNumeric, "0123456789abcdefghijklmnopqrstuvwxyz" }
    };

    void Awake() {
        if (string.IsNullOrEmpty(Password)) {
            Password = GeneratePassword(PasswordType, PasswordLength);
        }
        // Raised even when the password was preset, so listeners always receive the value in use.
        OnGenerated.Invoke(Password);
    }
    
    public void ShowKeypad() {
        // Cleared before showing, so a keypad hidden without a success callback reports failure.
        didSucceed = false;
        keypad.Show(PasswordType, Password, OriginForKeypad);
        keypad.OnSuccess.AddListener(OnKeypadSuccess);
        keypad.OnDisableInput.AddListener(OnKeypadHide);
    }
    
    void OnKeypadSuccess() {
        didSucceed = true;
    }

    void OnKeypadHide() {
        if (didSucceed) {
            OnSuccess.Invoke();
        }
        else {
            OnFailure.Invoke();
        }
        keypad.OnDisableInput.RemoveListener(OnKeypadHide);
        keypad.OnSuccess.RemoveListener(OnKeypadSuccess);
    }

    public static string GeneratePassword(PasswordType passwordType, int length) {
        string characters = PasswordTypeCharacters[passwordType];
        string result = string.Empty;
        for (int i = 0; i < length; i++) {
            // Random.Range with ints excludes its upper bound, so every index falls inside the
            // set; a length of 0 gives an empty string.
            result += characters[Random.Range(0, characters.Length)];
        }
        
        return result;
    }
}
