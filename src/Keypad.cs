using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// Animates between a start pose, the visible pose and a hiding pose, and collects digits until the
/// entry is as long as the password.
/// </summary>
public class Keypad : MonoBehaviour {

    /// <summary>
    /// Keeps values saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("BeforeShowing")]
    public TransformValues DefaultBeforeShowing;
    public TransformValues Hiding;

    public AnimationCurve ShowCurve = new AnimationCurve();
    public float ShowDuration = 0.5f;
    public AnimationCurve HideCurve = new AnimationCurve();
    public float HideDuration = 0.5f;
    
    public AnimationCurve KeyPressCurve = new AnimationCurve();
    public float KeyPressDuration = 0.3f;

    [Header("Number Pad Settings")]
    public Transform Screen;                    // The location of the screen.
    public GameObject ScreenPrefab;             // The GameObject that will display the input char.

    public float ScreenDigitSize = 0.4f;        // The font size of the 3D text that displays the input char.
    public float ScreenDigitSpacing = 0.15f;    // The spacing between each digit that appears on the screen.

    public string DefaultCharacter = "_";       // The default 3D text that appears on-screen.

    public Material validMaterial;
    public Material invalidMaterial;

    public KeypadKey[] WorldKeys = new KeypadKey[0];

    [HideInInspector]
    public UnityEvent OnEnableInput = new UnityEvent();   // The event called when the keypad is visible and enabling input.
    [HideInInspector]
    public UnityEvent OnDisableInput = new UnityEvent();  // The event called when the keypad is done being used and disabling input.
    [HideInInspector]
    public UnityEvent OnSuccess = new UnityEvent();      // The event called if the password entered is correct.
    [HideInInspector]
    public UnityEvent OnFailure = new UnityEvent();      // The event called if the password entered is wrong.

    private bool shouldResetOnNextKey = false;      // Used to reset the keypad to valid if the player is incorrect.

    private string Password = string.Empty;         // The password that the player is to input.
    private string passwordEntered = string.Empty;  // The password the player has inputted so far.

    private List<TextMesh> ScreenKeysMeshes = new List<TextMesh>();  // The list of text elements that display the user input.

    private TransformValues WhenVisible;
    private TransformValues BeforeShowing;
    
    private bool isVisible = false;     // If true, the keypad is locked into place and can take input.
    private bool isShowing = false;     // If true, the keypad is in the process of animating in.
    private bool isHiding = false;      // If true, the keypad is in the process of animating out.

    private float timeRunning = 0.0f;   // The time it has been running in an animation.

    /// <summary>
    /// Only one keypad is tracked at a time; SolveCurrent acts on the last one shown.
    /// </summary>
    private static Keypad ActiveKeypad;

    private Dictionary<char, KeyCode[]> InputToKeys = new Dictionary<char, KeyCode[]>() {
        { '1', new KeyCode[] { KeyCode.Keypad1, KeyCode.Alpha1 } },
        { '2', new KeyCode[] { KeyCode.Keypad2, KeyCode.Alpha2 } },
        { '3', new KeyCode[] { KeyCode.Keypad3, KeyCode.Alpha3 } },
        { '4', new KeyCode[] { KeyCode.Keypad4, KeyCode.Alpha4 } },
        { '5', new KeyCode[] { KeyCode.Keypad5, KeyCode.Alpha5 } },
        { '6', new KeyCode[] { KeyCode.Keypad6, KeyCode.Alpha6 } },
        { '7', new KeyCode[] { KeyCode.Keypad7, KeyCode.Alpha7 } },
        { '8', new KeyCode[] { KeyCode.Keypad8, KeyCode.Alpha8 } },
        { '9', new KeyCode[] { KeyCode.Keypad9, KeyCode.Alpha9 } },
        { '0', new KeyCode[] { KeyCode.Keypad0, KeyCode.Alpha0 } },
    };

    /// <summary>
    /// The pose the keypad has in the scene becomes the visible pose, then it starts hidden.
    /// </summary>
    void Awake() {
        this.WhenVisible = new TransformValues(this.gameObject.transform);
        this.FinishHide();
    }

	void Update() {
        if (this.isShowing) {
            this.timeRunning += Time.deltaTime;
            // The curve is sampled at the elapsed fraction of the duration; at 0.25s of 0.5s it
            // reads at 0.5.
            TransformValues.LerpTransform(this.gameObject.transform, this.BeforeShowing, this.WhenVisible, this.ShowCurve.Evaluate(this.timeRunning / this.ShowDuration));
            // The last frame can overshoot the duration, so the pose relies on the curve value
            // past 1.
            if (this.timeRunning >= this.ShowDuration) {
                this.FinishShow();
            }
        }
        else if (this.isHiding) {
            this.timeRunning += Time.deltaTime;
            TransformValues.LerpTransform(this.gameObject.transform, this.WhenVisible, this.Hiding, this.HideCurve.Evaluate(this.timeRunning / this.HideDuration));
            if (this.timeRunning >= this.HideDuration) {
                this.FinishHide();
            }
        }

        // Not an else branch, so input is read on the same frame FinishShow runs.
        if (this.isVisible) {
            this.CheckInput();
        }
	}

    private void CheckInput() {
        // Input is ignored while the player is disabled or the keypad is already leaving.
        if (PlayerController.IsEnabled && this.isVisible && !this.isHiding) {
            foreach (var inputToKey in this.InputToKeys) {
                for (int i = 0; i < inputToKey.Value.Length; i++) {
                    if (Input.GetKeyDown(inputToKey.Value[i])) {
                        Key(inputToKey.Key);
                    }
                }
            }
            
            if (Input.GetMouseButtonDown(0)) {
                Ray ray = UICamera.singleton.Camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, UICamera.singleton.Camera.farClipPlane)) {
                    GameObject objectClicked = hit.collider.gameObject;
                    KeypadKey keypadKey = objectClicked.GetComponent<KeypadKey>();
                    if (keypadKey != null) {
                        this.Key(keypadKey.KeyValue);
                    }
                }
                else {
                    this.Hide();
                }
            }
        }
    }

    private void AnimateKeyInWorld(char keyValue) {
        KeypadKey keyInWorld = null;
        for (int i = 0; i < this.WorldKeys.Length; i++) {
            if (this.WorldKeys[i].KeyValue == keyValue) {
                keyInWorld = this.WorldKeys[i];
                break;
            }
        }

        if (keyInWorld != null) {
            keyInWorld.AnimateClick(this.KeyPressCurve, this.KeyPressDuration);
        }
    }

    /// <summary>
    /// Clears what the player typed, then enters each password character in turn, so success
    /// fires through the normal key path.
    /// </summary>
    public static void SolveCurrent() {
        if (ActiveKeypad != null) {
            Keypad.ActiveKeypad.Reset();
            for (int i = 0; i < Keypad.ActiveKeypad.Password.Length; i++) {
                Keypad.ActiveKeypad.Key(Keypad.ActiveKeypad.Password[i]);
            }
        }
        else {
            Debug.LogWarning("Called to solve active keypad, but none is active!");
        }
    }

    public void Show(PasswordType passwordType, string password, Transform originPoint = null) {

        // WhenVisible is only null before Awake has run; activating the object runs Awake first.
        if (this.WhenVisible == null) {
            this.gameObject.SetActive(true);
        }

        if (!this.isVisible) {

            // Without an origin this shares the default values object rather than copying it.
            this.BeforeShowing = this.DefaultBeforeShowing;

            if (originPoint != null) {
                // Maps the origin point from the main camera to the same screen position in front
                // of the UI camera, so the keypad appears to fly out from it.
                Vector3 screenPos = CameraControl.MainCamera.WorldToScreenPoint(originPoint.position);

                // Copied so the default start pose is not overwritten.
                this.BeforeShowing = new TransformValues(this.DefaultBeforeShowing);
                this.BeforeShowing.Rotation = originPoint.localRotation.eulerAngles;
                this.BeforeShowing.Position = UICamera.singleton.Camera.ScreenToWorldPoint(screenPos);
            }

            // The start pose is applied before activation so the first frame is not drawn at the
            // visible pose.
            this.BeforeShowing.UpdateTransform(this.gameObject.transform);
            this.SetPassword(password);
            this.gameObject.SetActive(true);
            this.Reset();
            this.isShowing = true;
            this.timeRunning = 0.0f;
    
            Keypad.ActiveKeypad = this;

            UICamera.singleton.FocusOn(transform);
            UICamera.singleton.SetUIActive(true);
        }
    }

    public void FinishShow() {
        this.isVisible = true;
        this.isShowing = false;
        this.OnEnableInput.Invoke();
    }

    public void Hide() {
        if (this.isVisible) {
            this.isHiding = true;
            this.timeRunning = 0.0f;

            UICamera.singleton.StopFocus();
        }
    }

    /// <summary>
    /// Also runs from Awake, so a keypad starts inactive with input disabled and no active keypad.
    /// </summary>
    public void FinishHide() {
        this.isVisible = false;
        this.isHiding = false;
        this.gameObject.SetActive(false);
        this.OnDisableInput.Invoke();
        this.Reset();

        Keypad.ActiveKeypad = null;
        UICamera.singleton.SetUIActive(false);
    }
    
    /// <summary>
    /// Screen digits are rebuilt to match the new password length.
    /// </summary>
    public void SetPassword(string newPassword) {
        // Clear out the previous screen keys.
        for (int i = 0; i < this.ScreenKeysMeshes.Count; i++) {
            Destroy(this.ScreenKeysMeshes[i].gameObject);
        }

        // Set and create the new screen keys in.
        this.Password = newPassword;
        this.CreateScreenDigits();
    }

    private void CreateScreenDigits() {
        // The distance between the centres of neighbouring digits.
        float totalWidth = this.ScreenDigitSize + this.ScreenDigitSpacing;

        this.ScreenKeysMeshes = new List<TextMesh>();
        for (int i = 0; i < this.Password.Length; i++) {
            GameObject screenKey = GameObject.Instantiate(this.ScreenPrefab, Vector3.zero, Quaternion.Euler(0.0f, 180.0f, 0.0f));
            screenKey.transform.SetParent(this.Screen.transform, false);
            this.ScreenKeysMeshes.Add(screenKey.GetComponent<TextMesh>());

            if (this.Password.Length > 1) {
                // Centres the row on the screen; for 4 digits the offsets are -1.5, -0.5, 0.5, 1.5
                // times the width.
                float offsetIndex = i - ((this.Password.Length - 1) / 2.0f);
                screenKey.transform.localPosition = screenKey.transform.localPosition + (Vector3.left * offsetIndex * totalWidth);
            }
        }        
    }

    public void Reset() {
        this.shouldResetOnNextKey = false;

        this.passwordEntered = string.Empty;
        this.SetKeysMaterial(this.validMaterial);
        for (int i = 0; i < this.ScreenKeysMeshes.Count; i++) {
            this.ScreenKeysMeshes[i].text = this.DefaultCharacter;
        }
    }
	
	/// <summary>
	/// Expects the entry to be shorter than the password; an entry already full would index past
	/// the digit list.
	/// </summary>
	public void Key(char key) {
        // A wrong entry stays shown in red until the next key starts a new attempt.
        if (this.shouldResetOnNextKey) {
            this.Reset();
        }

        // Update and animate the keys.
        TextMesh screenKeyMesh = this.ScreenKeysMeshes[this.passwordEntered.Length];
        screenKeyMesh.text = key.ToString();
        this.AnimateKeyInWorld(key);

        // The entry is only compared once it is as long as the password.
        this.passwordEntered = this.passwordEntered + key;
        if (this.passwordEntered.Length == this.Password.Length) {

            // They are the same.
            if (this.passwordEntered == this.Password) {
                this.OnSuccess.Invoke();
                this.Hide();
            }
            // They are different.
            else {                
                this.SetKeysMaterial(this.invalidMaterial);

                string gameEvent = UserEvent.OFFICE_WRONG_PASSWORD;
                PlayerController.TrackEvent(gameEvent, new Dictionary<string, object>() {
                    { "passwordEntered", this.passwordEntered },
                });

                this.OnFailure.Invoke();
                this.shouldResetOnNextKey = true;
            }
        }
    }

    /// <summary>
    /// A null material leaves the current materials in place.
    /// </summary>
    private void SetKeysMaterial(Material material, int fromIndex = 0) {
        if (material != null) {
            for (int i = fromIndex; i < this.ScreenKeysMeshes.Count; i++) {
                this.ScreenKeysMeshes[i].gameObject.GetComponent<MeshRenderer>().sharedMaterial = material;
            }
        }
    }
}
