/*
 * Turns the secret level's found-or-not answer into one of two events, raised each time
 * CheckSecretLevel is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelVents : MonoBehaviour {
    public SecretLevel secretLevel;
    
    public UnityEvent OnSecretFound = new UnityEvent();
    public UnityEvent OnSecretNotFound = new UnityEvent();
    
    public void CheckSecretLevel() {
        if (secretLevel.DidFindSecret()) {
            OnSecretFound.Invoke();
        }
        else {
            OnSecretNotFound.Invoke();
        }
    }
}
