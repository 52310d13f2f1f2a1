/*
 * Watches a set of colour machines every frame for a hidden combination. It builds a string from
 * the lower-cased first letter of each machine's current colour id and compares it with Password.
 * OnMatch or OnMismatch fires only when that result changes. didMatch starts false, so nothing
 * fires until the first match.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelColoursSecret : MonoBehaviour
{
    public string Password = string.Empty;
    public LevelColoursMachine[] ColourMachines = new LevelColoursMachine[0];

    public UnityEvent OnMatch = new UnityEvent();
    public UnityEvent OnMismatch = new UnityEvent();

    private bool didMatch;

    void Update()
    {
        bool isMatching = CheckPassword();

        if (isMatching != didMatch)
        {
            didMatch = isMatching;

            if(didMatch)
            {
                OnMatch.Invoke();
            }
            else
            {
                OnMismatch.Invoke();
            }
        }
    }

    /// <summary>
    /// For example, machines showing "Red", "Green" and "Blue" give "rgb".
    /// </summary>
    public bool CheckPassword()
    {
        string currentPassword = string.Empty;

        for (int i = 0; i < ColourMachines.Length; i++)
        {
            currentPassword += ColourMachines[i].CurrentColourId[0].ToString().ToLower();
        }

        return currentPassword == Password;
    }
}
