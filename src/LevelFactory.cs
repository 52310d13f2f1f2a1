/*
 * Runs the factory level's converter machine. Each frame, until it succeeds, it checks whether
 * every machine toggler is in the state with id "in place". At that point it enables the machine
 * part colliders. The top and bottom parts spin in opposite directions until LockMachine is
 * called. Then they ease from their current pose to identity rotation and zero local position over
 * MachineLockDuration along MachineLockCurve. SetMachineColour tints the output material.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelFactory : MonoBehaviour
{
    public StateToggler[] MachineTogglers;
    public BoxCollider[] MachinePartsColliders;
    public Material OutputMaterial;

    [Header("Converter Machine")]
    public Transform MachineTop;
    public Transform MachineBottom;
    public float MachineRotationSpeed = 5f;
    public AnimationCurve MachineLockCurve = new AnimationCurve();
    public float MachineLockDuration = 1f;

    private bool isMachineDone;
    private bool isMachineLocked;
    private bool shouldLockMachine;
    private float timeRunningLockingMachine;

    private Quaternion machineTopStartRotation;
    private Quaternion machineBottomStartRotation;
    private Vector3 machineTopStartPosition;
    private Vector3 machineBottomStartPosition;

    void Awake()
    {
    }

    void Update()
    {
        if (!isMachineDone)
        {
            // Once done, the check stops, so the colliders are enabled only once. With no togglers
            // listed, this succeeds on the first frame.
            isMachineDone = CheckMachine();
        }

        UpdateMachineParts();
    }

    void UpdateMachineParts()
    {
        if (isMachineLocked)
        {
            if (shouldLockMachine)
            {
                timeRunningLockingMachine += Time.deltaTime;

                float progress = MachineLockCurve.Evaluate(timeRunningLockingMachine / MachineLockDuration);

                MachineTop.localRotation = Quaternion.Lerp(machineTopStartRotation, Quaternion.identity, progress);
                MachineBottom.localRotation = Quaternion.Lerp(machineBottomStartRotation, Quaternion.identity, progress);

                MachineTop.localPosition = Vector3.Lerp(machineTopStartPosition, Vector3.zero, progress);
                MachineBottom.localPosition = Vector3.Lerp(machineBottomStartPosition, Vector3.zero, progress);

                // Once the lock time has passed, the parts are left where the curve's end value
                // placed them.
                if (timeRunningLockingMachine >= MachineLockDuration)
                {
                    shouldLockMachine = false;
                }
            }
        }
        else
        {
            // Each frame moves a fraction MachineRotationSpeed × deltaTime toward a pose 1°
            // further on. For example, speed 5 at 60 fps turns about 0.08° per frame, roughly 5°
            // per second.
            MachineTop.localRotation = Quaternion.Lerp(MachineTop.localRotation, Quaternion.Euler(MachineTop.localRotation.eulerAngles + Vector3.up * 1), MachineRotationSpeed * Time.deltaTime);
            MachineBottom.localRotation = Quaternion.Lerp(MachineBottom.localRotation, Quaternion.Euler(MachineBottom.localRotation.eulerAngles - Vector3.up * 1), MachineRotationSpeed * Time.deltaTime);
        }
    }

    public void LockMachine()
    {
        // Only the first call takes effect, and its starting pose is captured for the lock
        // animation.
        if (!isMachineLocked)
        {
            isMachineLocked = true;
            shouldLockMachine = true;

            timeRunningLockingMachine = 0;
            machineTopStartRotation = MachineTop.localRotation;
            machineBottomStartRotation = MachineBottom.localRotation;
            machineTopStartPosition = MachineTop.localPosition;
            machineBottomStartPosition = MachineBottom.localPosition;
        }
    }

    bool CheckMachine()
    {
        bool isMachineDone = true;

        for (int i = 0; i < MachineTogglers.Length; i++)
        {
            if (MachineTogglers[i].GetState().Id != "in place")
            {
                isMachineDone = false;
                break;
            }
        }

        if(isMachineDone)
        {
            for (int i = 0; i < MachinePartsColliders.Length; i++)
            {
                MachinePartsColliders[i].enabled = true;
            }
        }

        return isMachineDone;
    }

    public void SetMachineColour(Color color)
    {
        OutputMaterial.color = color;
    }
}
