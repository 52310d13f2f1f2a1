/*
 * A clickable 3D menu entry. Awake copies the first child renderer's material and gives that copy
 * to every child renderer, so TweenMaterial recolours them all toward OverColor without touching
 * the asset. SetEnabled swaps in DisabledMaterial, and OnDestroy destroys the copy.
 */
using UnityEngine;
using UnityEngine.Events;

public class MenuOption : MonoBehaviour {

    public Color OverColor;
    public Material DisabledMaterial;

    public UnityEvent OnClick = new UnityEvent();
    public UnityEvent OnOver = new UnityEvent();
    public UnityEvent OnOut = new UnityEvent();

    MeshRenderer[] renderers;
    Material sharedMaterial;
    Color startingColor;

	void Awake () {
        this.renderers = GetComponentsInChildren<MeshRenderer>(true);

        // Needs at least one child MeshRenderer, inactive ones included.
        this.sharedMaterial = new Material(this.renderers[0].sharedMaterial);
        this.startingColor = this.sharedMaterial.color;

        foreach (var item in this.renderers) {
            item.sharedMaterial = this.sharedMaterial;
        }
    }

	void Start () {
	}

	void OnDestroy () {
        Destroy(this.sharedMaterial);
	}

    public void TweenMaterial(float progress) {
        this.sharedMaterial.color = Color.LerpUnclamped(this.startingColor, this.OverColor,progress);
    }

    public void SetEnabled(bool isEnabled) {
        enabled = isEnabled;
        foreach (var item in this.renderers) {
            item.sharedMaterial = (isEnabled) ? this.sharedMaterial : this.DisabledMaterial;
        }
    }
}
