/*
 * Makes a Light flicker by easing its intensity and shadow strength toward a random multiple of
 * the values it had when flickering began, picking a new target every 0.05 to 0.08 seconds while
 * active.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightFlicker : MonoBehaviour {
    public bool StartOnAwake = false;
    public float FlickerIntensityFactor = 0.1f;
    
    public bool IsActive { get; private set; }
    
    private Light lightComponent;
    private float originalIntensity;
    private float originalShadowStrength;
    private float factor = 1.0f;
    private float duration;
    private float time;
    
    void Awake() {
        lightComponent = GetComponent<Light>();
        // Until StartFlicker runs, Update holds the light at its own settings.
        originalIntensity = lightComponent.intensity;
        originalShadowStrength = lightComponent.shadowStrength;
        IsActive = false;
    }
    
    void Start() {
        if (StartOnAwake) StartFlicker();
    }
    
    void Update() {
        time += Time.deltaTime;
        // Lerping from the current value with t = time / duration eases toward the target and
        // settles on it once time reaches duration, where t clamps to 1.
        lightComponent.intensity = Mathf.Lerp(lightComponent.intensity, originalIntensity * factor, time / duration);
        lightComponent.shadowStrength = Mathf.Lerp(lightComponent.shadowStrength, originalShadowStrength * factor, time / duration);
        if (time >= duration && IsActive) {
            time = 0;
            duration = Random.Range(0.05f, 0.08f);
            GetRandomIntensity();
        }
    }
    
    /// <summary>
    /// The given multiple holds only for 0.15 seconds; flickering is active afterwards, so Update
    /// then goes back to random targets.
    /// </summary>
    public void FlickerTo(float factor) {
        StartFlicker();
        time = 0;
        this.factor = factor;
        duration = 0.15f;
    }

    public void StartFlicker() {
        if (!IsActive) {
            // The base is whatever the light shows right now, and a flicker already under way
            // keeps its first base.
            originalIntensity = lightComponent.intensity;
            originalShadowStrength = lightComponent.shadowStrength;
            IsActive = true;
        }
    }

    public void StopFlicker() {
        if (IsActive) {
            IsActive = false;
            time = 0;
            factor = 1.0f;
            // Factor 1 with a short duration eases the light back to its base values.
            duration = Random.Range(0.05f, 0.08f);
        }
    }
    
    private void GetRandomIntensity() {
        // With FlickerIntensityFactor 0.1 the new target ranges from 0.9 to 1.1 times the base
        // values.
        factor = 1.0f - Random.Range(-FlickerIntensityFactor, FlickerIntensityFactor);
    }
}
