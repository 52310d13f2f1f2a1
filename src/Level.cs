/*
 * Drives one puzzle level: its state rules, its togglers, its auto-solve sequence and its
 * background audio. LevelChanger calls LevelStart and LevelStop on transitions, and Run when a
 * toggler is used. Update does two jobs each frame. It fades this level's audio in step with the
 * camera move between levels, and it advances SolveSteps after Solve is called. Reset clears the
 * togglers and cascades to linked levels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class Level : MonoBehaviour
{
    public string LevelId = string.Empty;

    public string DisplayName = string.Empty;

    public bool IsActive { get; private set; }

    /// <summary>
    /// Levels reset together with this one. OtherVisibleLevels are the levels LevelChanger keeps
    /// active while this one is current.
    /// </summary>
    public List<Level> LinkedResetLevels = new List<Level>();
    public List<Level> OtherVisibleLevels = new List<Level>();

    [Header("Events")]
    public UnityEvent OnLevelStart = new UnityEvent();
    public UnityEvent OnLevelStop = new UnityEvent();
    public UnityEvent OnLevelReset = new UnityEvent();
    public UnityEvent OnCameraSet = new UnityEvent();
    public UnityEvent OnTriggerRun = new UnityEvent();

    [Header("Custom Level Transition")]
    public bool CustomTransition = false;
    public AnimationCurve TransitionCurve;
    public float TransitionDuration;

    public float GetTransitionDuration()
    {
        return CustomTransition ? TransitionDuration : LevelChanger.singleton.LevelTransitionDuration;
    }

    public AnimationCurve GetTransitionCurve()
    {
        return CustomTransition ? TransitionCurve : LevelChanger.singleton.LevelTransitionCurve;
    }

    /// <summary>
    /// State rules checked in order by Run. A rule whose Object is null runs on every toggler use.
    /// </summary>
    public List<StateChanger> States;
    private List<StateToggler> Togglers = new List<StateToggler>();

    public List<AutoTrigger> SolveSteps = new List<AutoTrigger>();
    
    private bool AutoRun  = false;
    private bool IsDone = false;
    /// <summary>
    /// Index of the solve step now running. At -1 no step has started, so the next Update runs step
    /// 0 straight away.
    /// </summary>
    private int iCurrentStep = -1;
    
    private float delayBetweenSteps = 0.4f;
    private float timeSinceStepStarted;

    private AudioSource audioSource;
    private float audioVolume;
    private bool shouldStopAudio;
    private bool shouldStartAudio;

    /// <summary>
    /// Shared by all levels: the audio source that last finished fading in. A starting level seeks
    /// its own audio to the same sample position.
    /// </summary>
    private static AudioSource CurrentAudioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // The true argument also collects togglers on inactive children, so Reset and
        // IsTogglerOfLevel still cover them.
        Togglers = new List<StateToggler>(gameObject.GetComponentsInChildren<StateToggler>(true));

        if(audioSource != null)
        {
            audioVolume = audioSource.volume;
        }

        for (int i = 0; i < States.Count; i++)
        {
            States[i].Init();
        }
    }

    public void Reset()
    {
        Reset(null);
    }

    /// <summary>
    /// The originating level is skipped in the cascade, so two levels that list each other do not
    /// reset each other back and forth.
    /// </summary>
    public void Reset(Level originatingLevel)
    {
        IsDone = false;
        // Any auto-solve in progress is cancelled before the togglers are put back.
        StopSolve();

        for (int i = 0; i < Togglers.Count; i++)
        {
            Togglers[i].Reset();
        }

        OnLevelReset.Invoke();

        for (int i = 0; i < LinkedResetLevels.Count; i++)
        {
            if(LinkedResetLevels[i] != originatingLevel)
            {
                LinkedResetLevels[i].Reset(this);
            }
        }
    }

    public void Solve()
    {
        iCurrentStep = -1;
        AutoRun = true;
    }

    private void StopSolve()
    {
        iCurrentStep = -1;
        AutoRun = false;
    }

    void Update()
    {
        // The fade follows CameraControl.LevelMoveProgress rather than time, so the volume tracks
        // the camera move. For example, at progress 0.5 a starting source plays at half its
        // original volume.
        if(shouldStartAudio || shouldStopAudio)
        {
            if (audioSource.isActiveAndEnabled)
            {
                float progress = CameraControl.singleton.LevelMoveProgress;
                if (shouldStartAudio)
                {
                    audioSource.volume = Mathf.Lerp(0, audioVolume, progress);
                }
                else
                {
                    audioSource.volume = Mathf.Lerp(audioVolume, 0, progress);
                }

                if(progress >= 1)
                {
                    if(shouldStopAudio)
                    {
                        audioSource.volume = 0;
                        audioSource.Stop(); 
                    }
                    else
                    {
                        // Only a fully faded-in source becomes the shared sync reference.
                        CurrentAudioSource = audioSource;
                    }

                    shouldStopAudio = false;
                    shouldStartAudio = false;
                }
            }
        }

        // Once iCurrentStep reaches SolveSteps.Count the sequence is finished. AutoRun stays true,
        // but this condition skips all further work.
        if(AutoRun && iCurrentStep < SolveSteps.Count)
        {
            bool shouldRunStep = true;

            if(iCurrentStep >= 0)
            {
                AutoTrigger step = SolveSteps[iCurrentStep];
                // Gap before the next step: the step's own Delay if it is non-zero, otherwise the
                // camera rotation time plus 0.1 s for rotate steps, otherwise 0.4 s. For example,
                // with a camera Duration of 0.5 a rotate step waits 0.6 s.
                float delayBeforeStartingNextStep = delayBetweenSteps;

                if (step.Delay != 0)
                {
                    delayBeforeStartingNextStep = step.Delay;
                }
                else if (step.RotateCameraCCW || step.RotateCameraCW)
                {
                    delayBeforeStartingNextStep = CameraControl.singleton.Duration + 0.1f;
                }

                timeSinceStepStarted += Time.deltaTime;

                // The next step also waits until the current step's toggler has stopped running,
                // however long that takes.
                shouldRunStep = (step.Object == null || !step.Object.IsRunning()) && timeSinceStepStarted >= delayBeforeStartingNextStep;
            }

            if(shouldRunStep)
            {
                iCurrentStep++;
                timeSinceStepStarted = 0;

                if (iCurrentStep < SolveSteps.Count)
                {
                    SolveSteps[iCurrentStep].Run();
                }
            }
        }
    }

    public void Run(StateToggler toggler)
    {
        List<StateCondition> NoFailedConditions = new List<StateCondition>();
        Run(toggler, NoFailedConditions);
    }

    /// <summary>
    /// Returns true only if a rule aimed at this toggler accepted the run. Once one such rule
    /// succeeds, later rules for the same toggler are skipped, but rules with no Object still run.
    /// Every rule is skipped once IsDone is set, and OnTriggerRun fires whenever any rule was
    /// attempted, even if it failed.
    /// </summary>
    public bool Run(StateToggler toggler, List<StateCondition> FailedConditions)
    {
        bool hasRun = false;
        bool hasSameLevelTargetObject = false;

        if (!IsDone)
        {
            for (int i = 0; i < States.Count; i++)
            {
                if (States[i].Object == null)
                {
                    hasSameLevelTargetObject = true;
                    States[i].Run(new List<StateCondition>());
                }
                else if (!hasRun && States[i].Object == toggler)
                {
                    hasSameLevelTargetObject = true;
                    if (States[i].Run(FailedConditions))
                    {
                        hasRun = true;
                    }
                }
            }
        }

        if (hasSameLevelTargetObject)
        {
            OnTriggerRun.Invoke();
        }

        return hasRun;
    }

    public void LevelStart()
    {
        IsActive = true;
        gameObject.SetActive(true);

        if(audioSource != null && audioSource.isActiveAndEnabled)
        {
            audioSource.volume = 0;
            // The source starts at volume 0, and Update raises it as the camera arrives.
            audioSource.Play();
            shouldStartAudio = true;
            shouldStopAudio = false;

            if(CurrentAudioSource != null)
            {
                // Seeks the new track to the playing track's position so the music carries on
                // across the level change.
                audioSource.timeSamples = CurrentAudioSource.timeSamples;
            }
        }

        OnLevelStart.Invoke();
    }

    public void LevelStop()
    {
        IsActive = false;

        OnLevelStop.Invoke();

        // The fade-out and Stop happen in Update. The source is left playing here.
        if (audioSource != null)
        {
            shouldStopAudio = true;
            shouldStartAudio = false;
        }
    }

    public bool IsTogglerOfLevel(StateToggler toggler)
    {
        return Togglers.Contains(toggler);
    }
}
