/*
 * Animates one keypad key being pressed. AnimateClick stores the curve and duration and starts a
 * press phase that moves the key back from its rest position. Update then runs a release phase
 * back to rest with the same curve and duration. A new click restarts from the press phase at any
 * point.
 */
using UnityEngine;

public class KeypadKey : MonoBehaviour {
    
    public char KeyValue;
    
    private AnimationCurve KeyPressCurve = new AnimationCurve();
    private float KeyPressDuration = 0.0f;

    private bool isAnimatingPress = false;
    private bool isAnimatingRelease = false;
    private float timeRunning = 0.0f;
    
    private Vector3 initialPosition = Vector3.zero;
    private Vector3 pressTargetPosition = Vector3.zero;

    void Awake() {
        this.initialPosition = this.transform.localPosition;
        // The pressed position is 0.15 units along negative local z from where the key sat at
        // Awake.
        this.pressTargetPosition = this.initialPosition + (Vector3.back * 0.15f);
    }

    // Update is called once per frame
	void Update() {
		if (this.isAnimatingPress) {
            this.timeRunning += Time.deltaTime;
            // Progress is elapsed time over duration, fed through the curve; LerpUnclamped lets
            // curve values outside 0 to 1 overshoot. Example: a duration of 0.3 with 0.15 s
            // elapsed evaluates the curve at 0.5.
            this.transform.localPosition = Vector3.LerpUnclamped(this.initialPosition, this.pressTargetPosition, this.KeyPressCurve.Evaluate(this.timeRunning / this.KeyPressDuration));
            
            if (this.timeRunning >= this.KeyPressDuration) {
                this.timeRunning = 0.0f;
                this.isAnimatingPress = false;
                this.isAnimatingRelease = true;
            }
        }
        else if (this.isAnimatingRelease) {
            this.timeRunning += Time.deltaTime;
            this.transform.localPosition = Vector3.LerpUnclamped(this.pressTargetPosition, this.initialPosition, this.KeyPressCurve.Evaluate(this.timeRunning / this.KeyPressDuration));

            if (this.timeRunning >= this.KeyPressDuration) {
                this.timeRunning = 0.0f;
                this.isAnimatingPress = false;
                this.isAnimatingRelease = false;
            }
        }
    }

    /// <summary>
    /// Restarts the press from its beginning, also when a release is still playing.
    /// </summary>
    public void AnimateClick(AnimationCurve curve, float duration) {
        this.KeyPressCurve = curve;
        this.KeyPressDuration = duration;
        this.timeRunning = 0.0f;
        this.isAnimatingPress = true;
        this.isAnimatingRelease = false;
    }
}
