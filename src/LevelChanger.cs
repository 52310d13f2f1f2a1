/*
 * Owns the list of levels and which one is current, and shares itself through the static
 * singleton. Awake loads saved user data and picks the saved level, or the first level if none
 * matches. Start shows that level instantly. GoToLevel stops the old level, starts the new one,
 * updates the HUD, saves progress and fires OnLevelShown with the previous level. Other levels and
 * level steps reach the current level through the static CurrentLevel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[Serializable]
public class LevelChangeEvent : UnityEvent<Level> { }

public class LevelChanger : MonoBehaviour
{
    public static LevelChanger singleton;

    public Camera MainCamera;
    public VoxelBuilder ChapterNumberIntro;

    public Text HUDLevelName;

    /// <summary>
    /// Static, so code such as AutoTrigger can act on the active level without holding a reference
    /// to this object.
    /// </summary>
    public static Level CurrentLevel;

    public float LevelTransitionDuration;

    [Header("Level transition animations")]
    public AnimationCurve LevelTransitionCurve = new AnimationCurve();

    public Level[] Levels = new Level[0];

    private Level LevelToStart;

    [Header("Events")]
    public LevelChangeEvent OnLevelShown = new LevelChangeEvent();

    void Awake()
    {
        singleton = this;

        UserDataManager.Load();

        LevelToStart = GetLevelbyId(UserDataManager.UserData.LevelId);
        if (LevelToStart == null)
        {
            LevelToStart = Levels[0];
        }

        // The chapter intro is shown only when play starts on the first level, whether the player
        // is new or saved progress points there.
        if(LevelToStart == Levels[0])
        {
            ChapterNumberIntro.gameObject.SetActive(true);
        }
    }

    void Start()
    {
        GoToLevel(LevelToStart, true);
    }

    public void RestartCurrentLevel()
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.Reset();
        }
        else
        {
            Debug.LogWarning("Trying to restart with no level loaded");
        }
    }

    public void SolveCurrentLevel()
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.Solve();
        }
        else
        {
            Debug.LogWarning("Trying to solve with no level loaded");
        }
    }

    /// <summary>
    /// Returns the first level with a matching id, or null. An empty saved id matches any level
    /// whose LevelId is also empty.
    /// </summary>
    public Level GetLevelbyId(string levelId)
    {
        Level level = null;

        for (int i = 0; i < Levels.Length; i++)
        {
            if (Levels[i].LevelId == levelId)
            {
                level = Levels[i];
                break;
            }
        }

        return level;
    }

    public void GoToLevel(Level level)
    {
        GoToLevel(level, false);
    }

    /// <summary>
    /// Asking for the current level again only logs a warning, and no events fire. isInstant is not
    /// read in this method.
    /// </summary>
    public void GoToLevel(Level level, bool isInstant)
    {
        if (level != CurrentLevel)
        {
            Level previousLevel = CurrentLevel;

            PlayerController.TrackEvent(UserEvent.LEVEL_START, new Dictionary<string, object> { { "level", level.LevelId} });

            if (CurrentLevel)
            {
                CurrentLevel.LevelStop();
            }

            CurrentLevel = level;

            CurrentLevel.LevelStart();
            HUDLevelName.text = CurrentLevel.DisplayName;
            UserDataManager.UserData.UpdateCurrentLevel(CurrentLevel.LevelId);

            // The previous level is passed rather than the new one, and it is null on the first
            // call from Start.
            OnLevelShown.Invoke(previousLevel);
        }
        else
        {
            Debug.LogWarning("Trying to load the same level again: " + level.LevelId);
        }
    }

    public void ToggleLevelsActiveState()
    {
        for (int iLevel = 0; iLevel < Levels.Length; iLevel++)
        {
            Level level = Levels[iLevel];

            // Keeps active only the current level and the levels it lists as visible. Every other
            // level's GameObject is deactivated.
            bool shouldActivateLevel = level == CurrentLevel || CurrentLevel.OtherVisibleLevels.Contains(level);
            
            level.gameObject.SetActive(shouldActivateLevel);
        }
    }
}
