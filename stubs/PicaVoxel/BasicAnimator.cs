// Stand-in for PicaVoxel's BasicAnimator: steps its object's Volume through its frames at an interval.
using UnityEngine;

namespace PicaVoxel;

public class BasicAnimator : MonoBehaviour
{
    public float Interval = 0.1f;
    public bool PlayOnAwake;

    public bool IsPlaying { get; private set; }

    private Volume volume;
    private float timeSinceFrame;

    void Awake()
    {
        if (GetVolume() == null)
        {
            Debug.LogWarning("No volume attached to animator: " + gameObject);
        }
        if (PlayOnAwake)
        {
            Play();
        }
    }

    void Update()
    {
        if (!IsPlaying || GetVolume() == null || Interval <= 0f)
        {
            return;
        }
        timeSinceFrame += Time.deltaTime;
        while (timeSinceFrame >= Interval)
        {
            timeSinceFrame -= Interval;
            volume.SetFrame((volume.CurrentFrame + 1) % Mathf.Max(1, volume.NumFrames));
        }
    }

    public void Play()
    {
        IsPlaying = true;
    }

    public void Reset()
    {
        timeSinceFrame = 0f;
        if (GetVolume() != null)
        {
            volume.SetFrame(0);
        }
    }

    // Found on first use, since Reset can come before Awake on an object not yet activated.
    private Volume GetVolume()
    {
        if (volume == null)
        {
            volume = GetComponent<Volume>();
        }
        return volume;
    }
}
