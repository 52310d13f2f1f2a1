using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Lets the player pick apples from GardensVolume by clicking them. A click turns off an active
/// voxel of ApplesColor, and the level ends once no active apple-colored voxels are left.
/// </summary>
public class LevelGardens : MonoBehaviour {
    public StateToggler ClockToggler;
    public StateToggler TreeToggler;
    public StateToggler WritsLegToggler;
    
    [Header("Apple Picking")]
    public PicaVoxel.Volume GardensVolume;
    public Color ApplesColor;

    public UnityEvent OnPickApple = new UnityEvent();
    public UnityEvent OnPickedAllApples = new UnityEvent();
    
    private bool didPickAllApples;
    /// <summary>
    /// ShowSummerTree shows this frame, which is the last value passed to UpdateSummerTreeFrame.
    /// </summary>
    private int summerTreeFrame = 2;
    
    void Awake() {
    }

    void Update() {
        // Stop if we already picked all the apples (this level is over)
        if (didPickAllApples || !PlayerController.IsEnabled) return;
        
        RaycastHit hit;
        // This raycast uses only the Default layer and ignores triggers, so it runs apart from
        // PlayerController's Interactable/UI raycast.
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(CameraControl.MainCamera.ScreenPointToRay(Input.mousePosition), out hit, CameraControl.singleton.GetRaycastDistance(), LayerMask.GetMask("Default"), QueryTriggerInteraction.Ignore)) {
            // Scoot the clicked position forwards towards the camera a little bit, so we definitely
            // hit the voxel on the 'outside' of the volume.
            Vector3 detectionPosition = hit.point + (CameraControl.MainCamera.transform.forward * 0.1f);
            
            PicaVoxel.Voxel? clickedVoxel = GardensVolume.GetVoxelAtWorldPosition(detectionPosition);
            if (clickedVoxel.HasValue) {
                PicaVoxel.Voxel voxel = clickedVoxel.Value;
                // Are we clicking on an active, apple-colored voxel?
                if (voxel.Active && voxel.Color == ApplesColor) {
                    // Found and clicked an apple!
                    GardensVolume.SetVoxelStateAtWorldPosition(detectionPosition, PicaVoxel.VoxelState.Inactive);
                    
                    OnPickApple.Invoke();
                    
                    // Rescans the whole volume after every pick, which costs XSize*YSize*ZSize
                    // lookups; for example, 20x20x20 is 8000 voxels.
                    if (GetNumberOfVoxelsWithColor(ApplesColor) == 0) {
                        // Found the last one!
                        didPickAllApples = true;
                        OnPickedAllApples.Invoke();
                    }
                }
            }
        }
    }
    
    public void ShowSummerTree() {
        GardensVolume.SetFrame(summerTreeFrame);
    }
    
    public void UpdateSummerTreeFrame(int frame) {
        GardensVolume.SetFrame(frame);
        summerTreeFrame = frame;
    }
    
    /// <summary>
    /// Turns every voxel of ApplesColor in frame 0 back on, then restores the frame that was
    /// showing before.
    /// </summary>
    public void ResetApples() {
        // Go back to frame 0 so we're sure to find the apples.
        int originalFrame = GardensVolume.CurrentFrame;
        GardensVolume.SetFrame(0);
        
        for (int x = 0; x < GardensVolume.XSize; x++) {
            for (int y = 0; y < GardensVolume.YSize; y++) {
                for (int z = 0; z < GardensVolume.ZSize; z++) {
                    PicaVoxel.Voxel? voxel = GardensVolume.GetVoxelAtArrayPosition(x, y, z);
                    if (voxel.HasValue) {
                        // Inactive voxels are matched too, because picked apples are inactive.
                        if (voxel.Value.Color == ApplesColor) {
                            GardensVolume.SetVoxelStateAtArrayPosition(new PicaVoxel.PicaVoxelPoint(x, y, z), PicaVoxel.VoxelState.Active);
                        }
                    }
                }
            }
        }
        
        // Go back to the original frame.
        GardensVolume.SetFrame(originalFrame);
    }
    
    public void UpdateWritsLegState() {
        // The Ids are compared against the lowercase strings "fall", "hidden" and "visible".
        // String == is case sensitive, so the toggler state Ids must match exactly.
        string clockState = ClockToggler.GetState().Id;
        string writsLegState = WritsLegToggler.GetState().Id;
        
        // The Wrist Leg should be shown when the player enters the gardens, but should only appear
        // after the second clock event, so it's hidden until the second clock falls (Clock's "Fall" state).
        if (clockState == "fall" && writsLegState == "hidden") {
            WritsLegToggler.SetState("visible");
        }
        
        // Hide the Writs Leg if we mistakenly found it too early.
        if (clockState != "fall" && writsLegState == "visible") {
            WritsLegToggler.SetState("hidden");
        }
    }
    
    /// <summary>
    /// Only active voxels are counted, so picked apples drop out and the count reaches 0 once the
    /// last one is picked.
    /// </summary>
    private int GetNumberOfVoxelsWithColor(Color color) {
        int result = 0;
        for (int x = 0; x < GardensVolume.XSize; x++) {
            for (int y = 0; y < GardensVolume.YSize; y++) {
                for (int z = 0; z < GardensVolume.ZSize; z++) {
                    PicaVoxel.Voxel? voxel = GardensVolume.GetVoxelAtArrayPosition(x, y, z);
                    if (voxel.HasValue) {
                        if (voxel.Value.Active) {
                            if (voxel.Value.Color == color) {
                                result++;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }
}
