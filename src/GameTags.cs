/*
 * Shows text tags on game objects, at most one tag per object: the first request instantiates the
 * prefab under this transform and stores its GameTag, and later requests reuse it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameTags : MonoBehaviour {

	public static GameTags singleton;	// Singleton instance.
	
	public CanvasScaler CanvasScaler;
	public GameObject Prefab;

	public AnimationCurve ShowCurve;
	public AnimationCurve HideCurve;
	public float ShowDuration = 0.5f;
	public float HideDuration = 0.5f;
	public float TimeVisible = 1.0f;

    public Vector3 Offset = Vector3.zero;

    private Dictionary<GameObject, GameTag> activeTags = new Dictionary<GameObject, GameTag>();

	void Awake() {
		singleton = this;
	}

	public void ShowGameTag(GameObject objectToAttach, string message, Vector3 displayOffset = new Vector3()) {
		GameTag gameTag = null;

		// A stored tag that was destroyed compares equal to null under Unity's object equality, so
		// it is replaced too; Remove clears that stale key so Add does not throw on a duplicate.
		if (!this.activeTags.ContainsKey(objectToAttach) || this.activeTags[objectToAttach] == null) {
			GameObject tagObject = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
			gameTag = tagObject.GetComponent<GameTag>();
			tagObject.transform.SetParent(transform, false);

			this.activeTags.Remove(objectToAttach);
			this.activeTags.Add(objectToAttach, gameTag);
        }

		gameTag = this.activeTags[objectToAttach];
		gameTag.Show(objectToAttach, message, displayOffset);
	}
	
}
