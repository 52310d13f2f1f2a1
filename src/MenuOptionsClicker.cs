/*
 * Drives hover and click on MenuOption objects each frame by raycasting from MenuCamera through
 * the pointer, and skips frames where the pointer is over a UI element. When the hovered option
 * changes, it fires OnOut on the old option and OnOver on the new one, with their sounds. A mouse
 * click fires OnClick only when press and release land on the same option. A single touch
 * beginning fires OnClick at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MenuOptionsClicker : MonoBehaviour {

    public Camera MenuCamera;

    [Header("Audio")]
    public AudioSource OverSound;
    public AudioSource OutSound;
    public AudioSource ClickSound;

    MenuOption menuOptionHover;
    MenuOption menuOptionClickStart;

    private void Update() {
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        Ray ray = MenuCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        MenuOption menuOption = null;
        if (Physics.Raycast(ray, out hit)) {
            menuOption = hit.transform.GetComponent<MenuOption>();
            // Disabled options count as empty space, so they get no hover and no click.
            if (menuOption != null && !menuOption.isActiveAndEnabled) {
                menuOption = null;
            }

            // On a touch the click sound plays even when the hit object is not a clickable option.
            if (this.IsTouchDown()) {
                if (this.ClickSound != null) {
                    this.ClickSound.Play();
                }
                if (menuOption != null) {
                    menuOption.OnClick.Invoke();
                }
            }
            else if (Input.GetMouseButtonDown(0)) {
                this.menuOptionClickStart = menuOption;
            }
        }

        if (this.menuOptionHover != menuOption) {
            if (this.menuOptionHover) {
                if (this.OutSound != null) {
                    this.OutSound.Play();
                }
                this.menuOptionHover.OnOut.Invoke();
            }

            this.menuOptionHover = menuOption;

            if (this.menuOptionHover) {
                if (this.OverSound != null) {
                    this.OverSound.Play();
                }
                this.menuOptionHover.OnOver.Invoke();
            }
        }

        // A release anywhere clears the pending press. OnClick fires only if the ray on the
        // release frame hits the same option, so dragging off cancels the click.
        if (this.menuOptionClickStart != null && Input.GetMouseButtonUp(0)) {
            if (menuOption == this.menuOptionClickStart) {
                if (this.ClickSound != null) {
                    this.ClickSound.Play();
                }
                this.menuOptionClickStart.OnClick.Invoke();
            }
            this.menuOptionClickStart = null;
        }
    }

    private bool IsTouchDown() {
        return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began;
    }

    private bool IsTouchUp() {
        return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended;
    }
}
