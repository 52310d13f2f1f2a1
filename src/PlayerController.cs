/*
 * Reads player input each frame and turns it into game actions: clicks on interactable objects run
 * their state togglers or show their tags, bound keys run togglers, and input axes rotate or zoom
 * the camera. Input permissions are static and shared, while the last click's hit and flag live on
 * the singleton and are cleared at the start of each Update. Each toggler click and camera
 * rotation is recorded as a UserEvent in a static list that DebugActivity prints to the log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awakened instance wins.
    /// </summary>
    public static PlayerController singleton;
    
    public CameraControl CameraController;
    public GameObject[] UICameraRotationObjects = new GameObject[0];
    public float DelayBetweenKeyPresses = 0.1f;

    public static bool IsEnabled { get; private set; }
    public static bool AllowUserCameraRotation { get; private set; }
    public static bool AllowUserCameraZoom { get; private set; }
    public static StateToggler LastTogglerClicked { get; private set; }

    public RaycastHit LastRaycastHit {
        get { return raycastHit; }
    }
    public bool DidHitInteractable { get; private set; }
    
    /// <summary>
    /// Static, so recorded events outlive scene loads and keep growing until the program ends.
    /// </summary>
    static List<UserEvent> UserEvents = new List<UserEvent>();
    
    private float timeSinceLastKey;
    private int userRaycastMask;
    private RaycastHit raycastHit;
    
    void Awake() {
        singleton = this;
        // Only objects on these two layers take part in click raycasts.
        userRaycastMask = LayerMask.GetMask("Interactable", "UI");
        // Awake restores full control, since the static flags otherwise keep whatever a previous
        // instance left.
        SetAllowRotating(true);
        SetAllowZoom(true);
        EnableInput();
    }

    void OnDestroy() {
        DebugActivity();
    }
    
    void DebugActivity() {
        string result = "EVENTS (" + UserEvents.Count + "):\n";
        for (int i = 0; i < UserEvents.Count; i++) {
            result += UserEvents[i] + "\n";
        }
        Debug.Log(result);
    }

    void Update() {
        // Cleared first so these report only a click from this frame; LevelInvaders reads them in
        // LateUpdate, after this runs.
        LastTogglerClicked = null;
        DidHitInteractable = false;
        
        if (Input.GetKeyDown("p")) {
            DebugActivity();
        }
        
        // The ESC key can toggle the In-Game Menu's visibilty
        if (Input.GetButtonDown("Menu")) {
            // Checked before the enabled test, so the menu toggles even while input is disabled.
            InGameMenu.singleton.Toggle();
        }

        // Only listen for various inputs if the PlayerController is enabled and we're not focusing on a UI,
        // like the Keypad in the Office.
        if (IsEnabled && !UICamera.singleton.IsUIActive) {
            CheckTogglerKeys();
            CheckMouseClick();
            CheckCameraRotationAndZoom();
        }
    }

    void CheckMouseClick() {
        // Clicks over EventSystem UI are ignored; trigger colliders count as hits, and the hit is
        // stored in raycastHit for LastRaycastHit.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(CameraControl.MainCamera.ScreenPointToRay(Input.mousePosition), out raycastHit, CameraControl.singleton.GetRaycastDistance(), userRaycastMask, QueryTriggerInteraction.Collide)) {
            // Set for any hit on the masked layers, even on objects with neither trigger
            // component.
            DidHitInteractable = true;
            GameObject gameObject = raycastHit.collider.gameObject;
            TogglerTrigger togglerTrigger = gameObject.GetComponent<TogglerTrigger>();
            GameTagTrigger gameTagTrigger = gameObject.GetComponent<GameTagTrigger>();
            
            // Found a TogglerTrigger. Try to Run the Toggler
            if (togglerTrigger != null) {
                if (togglerTrigger.Toggler != null) {
                    Level level = gameObject.GetComponentInParent<Level>();
                    // Clicks in an inactive level do nothing, not even an error message.
                    if (level.IsActive) {
                        LastTogglerClicked = togglerTrigger.Toggler;
                        List<StateCondition> FailedConditions = new List<StateCondition>();
                        // A trigger may run its toggler in another level; with none set, the
                        // current level runs it.
                        Level togglerLevel = togglerTrigger.TogglerLevel != null ? togglerTrigger.TogglerLevel : LevelChanger.CurrentLevel;
                        // Run fills FailedConditions with the conditions that blocked the toggler,
                        // and the error message is drawn from them.
                        bool togglerDidRun = togglerLevel.Run(togglerTrigger.Toggler, FailedConditions);
                        
                        // Track where the player clicked.
                        Dictionary<string, object> eventData = new Dictionary<string, object> {
                            { "level", LevelChanger.CurrentLevel.LevelId },
                            { "toggler", togglerTrigger.Toggler.Id },
                            { "objectClicked", gameObject.name }
                        };
                        
                        if (togglerDidRun) {
                            TrackEvent(UserEvent.CLICK_TOGGLER_SUCCESS, eventData);
                        }
                        else {
                            string errorMessage = string.Empty;
                            ShowTogglerErrorMessage(gameObject, FailedConditions, out errorMessage);
                            eventData.Add("errorMessage", errorMessage);
                            TrackEvent(UserEvent.CLICK_TOGGLER_FAIL, eventData);
                        }
                    }
                }
                else {
                    Debug.LogWarning("Clicked an Interactable object with no toggler assigned: " + gameObject);
                }
            }
            
            // Handle GameTagTriggers too.
            if (gameTagTrigger != null) {
                if (!string.IsNullOrEmpty(gameTagTrigger.message)) {
                    GameTags.singleton.ShowGameTag(gameObject, gameTagTrigger.message, gameTagTrigger.DisplayOffset);
                }
            }
        }
    }

    void CheckCameraRotationAndZoom() {
        // Rotate the camera
        if (CameraController != null) {
            if (AllowUserCameraRotation && !CameraController.IsRotating) {
                float Rotate = CrossPlatformInputManager.GetAxis("Rotate Camera");
                string RotateDirection = string.Empty;
                // Only full deflection counts: -1 turns clockwise, +1 counter-clockwise, values
                // between do nothing, and IsRotating blocks a new turn until the current one ends.
                if (Rotate == -1.0f) {
                    RotateDirection = "CW";
                    UserRotateCameraCW();
                }
                if (Rotate == 1.0f) {
                    RotateDirection = "CCW";
                    UserRotateCameraCCW();
                }
                if (RotateDirection != string.Empty) {
                    TrackEvent(UserEvent.ROTATE_CAMERA, new Dictionary<string, object> {
                        { "direction", RotateDirection }
                    });
                }
            }
            
            if (AllowUserCameraZoom) {
                float Zoom = CrossPlatformInputManager.GetAxis("Zoom Camera");
                if (Zoom != 0.0f) {
                    // The raw axis value is the zoom step, so its sign and size pass straight
                    // through.
                    CameraControl.singleton.ZoomBy(Zoom);
                }
            }
        }
    }
    
    void CheckTogglerKeys() {
        timeSinceLastKey += Time.deltaTime;
        // The timer resets on any held key, bound or not, once a level exists, so a held key
        // re-runs its togglers every DelayBetweenKeyPresses, e.g. every 0.1 s.
        if (Input.anyKey && timeSinceLastKey >= DelayBetweenKeyPresses) {
            // Check all StateTogglers for any that are bound to a currently pressed key
            Level level = LevelChanger.CurrentLevel;
            if (level) {
                timeSinceLastKey = 0;
                StateToggler[] togglers = level.GetComponentsInChildren<StateToggler>();
                for (int i = 0; i < togglers.Length; i++) {
                    StateToggler toggler = togglers[i];
                    for (int j = 0; j < toggler.BoundKeys.Length; j++) {
                        if (Input.GetKey(toggler.BoundKeys[j])) {
                            // Found a toggler bound to this key. Run it.
                            level.Run(toggler);
                            // Stops at the first matching key of this toggler, so each toggler
                            // runs at most once per check, though several togglers can run.
                            break;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Public entry point that checks the permission itself, since it can be called from outside
    /// the Update path.
    /// </summary>
    public void UserRotateCameraCW() {
        if (AllowUserCameraRotation && CameraController != null) {
            CameraController.RotateCW();
        }
    }
    
    public void UserRotateCameraCCW() {
        if (AllowUserCameraRotation && CameraController != null) {
            CameraController.RotateCCW();
        }
    }
    
    /// <summary>
    /// The first failed condition with a non-empty message wins, in list order; if none has one,
    /// nothing is shown and errorMessage stays empty, which is still logged with the failure.
    /// </summary>
    void ShowTogglerErrorMessage(GameObject togglerObject, List<StateCondition> FailedConditions, out string errorMessage) {
        errorMessage = string.Empty;
        Vector3 errorOffset = Vector3.zero;
        if (FailedConditions.Count > 0) {
            // Find the first errorMessage that we can show.
            for (int i = 0; i < FailedConditions.Count; i++) {
                StateCondition condition = FailedConditions[i];
                if (!string.IsNullOrEmpty(condition.ErrorMessage)) {
                    errorMessage = condition.ErrorMessage;
                    errorOffset = condition.ErrorOffset;
                    break;
                }
            }
        }
        
        if (errorMessage != string.Empty) {
            GameTags.singleton.ShowGameTag(togglerObject, errorMessage, errorOffset);
        }
    }
    
    public void SetAllowRotating(bool doesAllowRotating) {
        AllowUserCameraRotation = doesAllowRotating;
        // The listed objects are shown only while rotation is allowed.
        for (int i = 0; i < UICameraRotationObjects.Length; i++) {
            UICameraRotationObjects[i].SetActive(AllowUserCameraRotation);
        }
    }
    
    public void SetAllowZoom(bool doesAllowZoom) {
        AllowUserCameraZoom = doesAllowZoom;
    }
    
    public void EnableInput() {
        IsEnabled = true;
    }

    public void DisableInput() {
        IsEnabled = false;
    }

    public static void TrackEvent(string eventName, Dictionary<string, object> eventData) {
        UserEvent evt = new UserEvent(eventName, eventData);
        // Kept only in memory; nothing here writes the list anywhere but the debug log.
        UserEvents.Add(evt);
    }
}
