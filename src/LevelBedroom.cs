/*
 * Adds two bedroom-specific behaviours to a Level on the same object. On its first Update, it
 * turns off player rotation if the level is already active. While darkness is on and the level is
 * active, any click that did not land on the lamp toggler shows a game tag message.
 */
using UnityEngine;

public class LevelBedroom : MonoBehaviour
{
    public StateToggler LampToggler;
    public GameTagTrigger GameTagTrigger;

    private Level level;
    private bool didDisableRotating;

    public bool IsDarknessOn = true;
    
    void Awake()
    {
        level = GetComponent<Level>();
    }

    void Update()
    {
        // Runs only once, on the first frame, so the level being active later does not disable
        // rotation.
        if(!didDisableRotating)
        {
            didDisableRotating = true;

            if (level.IsActive)
            {
                PlayerController.singleton.SetAllowRotating(false);
            }
        }
    }

    /// <summary>
    /// Runs in LateUpdate, after the player controller has set LastTogglerClicked for this frame's
    /// click.
    /// </summary>
    void LateUpdate()
    {
        if (IsDarknessOn && level.IsActive && PlayerController.IsEnabled && GameTagTrigger != null)
        {
            if(Input.GetMouseButtonDown(0) && PlayerController.LastTogglerClicked != LampToggler)
            {
                GameTags.singleton.ShowGameTag(GameTagTrigger.gameObject, GameTagTrigger.message, GameTagTrigger.DisplayOffset);
            }
        }
    }

    public void SetIsDarknessOn(bool isOn)
    {
        IsDarknessOn = isOn;
    }
}
