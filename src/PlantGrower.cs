/*
 * Keeps the top piece riding on the stem: it rises by however much the stem's Y scale has grown,
 * e.g. a scale going from 1 to 3 lifts it 2 units.
 */
using UnityEngine;

public class PlantGrower : MonoBehaviour {
    public GameObject Stem;
    public GameObject Top;
    
    private Vector3 stemStartingScale = Vector3.zero;
    private Vector3 topStartingPosition = Vector3.zero;
    
    void Awake() {
        stemStartingScale = Stem.transform.localScale;
        topStartingPosition = Top.transform.localPosition;
    }

    void LateUpdate() {
        Top.transform.localPosition = topStartingPosition + (Vector3.up * (Stem.transform.localScale.y - stemStartingScale.y));
    }
}
