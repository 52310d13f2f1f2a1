/*
 * Switches scene content between mobile and non-mobile setups: ModifyForMobile activates or
 * enables one set of objects and components and deactivates or disables the other. Awake applies
 * the non-mobile setup by passing false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MobileFontModifier {
	public Text TextComponent;
}

public class MobileModifier : MonoBehaviour {

	[Header("For Mobile")]
	public GameObject[] ObjectsToActivate = new GameObject[0];
	public MonoBehaviour[] ComponentsToEnable = new MonoBehaviour[0];
	
	[Header("Not For Mobile")]
	public GameObject[] ObjectsToDeactivate = new GameObject[0];
	public MonoBehaviour[] ComponentsToDisable = new MonoBehaviour[0];

    private void Awake() {
        this.ModifyForMobile(false);
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void ModifyForMobile(bool isMobile) {
        // Every array entry must be assigned, or the loop throws partway through.
        foreach (var item in this.ObjectsToDeactivate) { item.SetActive(!isMobile); }
        foreach (var item in this.ComponentsToDisable) { item.enabled = !isMobile; }

        foreach (var item in this.ObjectsToActivate) { item.SetActive(isMobile); }
        foreach (var item in this.ComponentsToEnable) { item.enabled = isMobile; }
    }
}
