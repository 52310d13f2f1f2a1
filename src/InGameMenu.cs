/*
 * Shows and hides Menu by flipping its own active state, turning PlayerController's input off
 * while it shows and on again when it hides. BackToMainMenu loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The in-game menu; the player's input is off while it shows.
/// </summary>
public class InGameMenu : MonoBehaviour
{
    public static InGameMenu singleton;

    public GameObject Menu;

    void Awake()
    {
        singleton = this;
    }

    public void Toggle()
    {
        if (Menu == null)
        {
            Debug.LogWarning("No menu attached to InGameMenu: " + gameObject);
            return;
        }
        bool isShowing = !Menu.activeSelf;
        Menu.SetActive(isShowing);
        if (isShowing)
        {
            PlayerController.singleton.DisableInput();
        }
        else
        {
            PlayerController.singleton.EnableInput();
        }
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene(0);
    }
}
