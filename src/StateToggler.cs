/*
 * Holds a list of object states, selects one by Id and activates it with audio cues, and ticks
 * every state each frame. Awake initialises all states and applies the starting state instantly. A
 * new state can only be set once the current one has stopped running; other code finds a toggler
 * by Id through FindById.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateToggler : MonoBehaviour
{
  public ObjectState[] States;
  public string Id = string.Empty;
  public string CurrentState = string.Empty;
  public KeyCode[] BoundKeys = new KeyCode[0];

  private ObjectState currentState = null;

  private void Awake()
  {
    if (string.IsNullOrEmpty(Id))
    {
      Debug.LogWarning("No ID provided to object: " + gameObject);
    }

    InitStates();

    // With no starting state given, the first state's Id is used; it is applied instantly, so no
    // audio plays.
    if (CurrentState == string.Empty && States.Length > 0)
    {
      CurrentState = States[0].Id;
    }

    if (CurrentState != string.Empty)
    {
      SetState(CurrentState, true, true);
    }
  }

  private void InitStates()
  {
    for (int i = 0; i < States.Length; i++)
    {
      States[i].Init();
    }
  }

  /// <summary>
  /// Unity also calls a method with this name in the editor when the component is added or reset.
  /// </summary>
  public void Reset()
  {
    if (States != null && States.Length > 0)
    {
      SetState(States[0].Id, true, true);
    }
  }

  public bool IsRunning()
  {
    return currentState != null ? currentState.IsRunning : false;
  }

  public ObjectState GetState()
  {
    return currentState != null ? currentState : (States.Length > 0 ? States[0] : null);
  }

  public void SetState(string stateId)
  {
    SetState(stateId, false, false);
  }

  public void SetStateWithAudio(string stateId)
  {
    SetState(stateId, false, true);
  }

  public void SetState(string stateId, bool isInstant, bool playAudio = true)
  {
    // Requests made while the current state is still animating are dropped, not queued.
    if (IsRunning())
    {
      return;
    }

    ObjectState nextState = null;
    List<string> stateIds = new List<string>();

    for (int i = 0; i < States.Length; i++)
    {
      // Ids are collected only for the warning; on a failed search this holds every Id.
      stateIds.Add(States[i].Id);

      if (States[i].Id == stateId)
      {
        nextState = States[i];
        break;
      }
    }

    if (nextState != null)
    {
      currentState = nextState;
      // This runs before CurrentState is updated below, so it stops the previous state's looping
      // audio, found by the old Id.
      StopCurrentlyPlayingAudio();

      CurrentState = currentState.Id;

      if (playAudio && !isInstant)
      {
        if (currentState.Audio)
        {
          AudioPlayer.Play(currentState.Audio);
        }

        if (!currentState.MuteDefaultAudio)
        {
          AudioPlayer.Play(AudioPlayer.Clips.DefaultClick);
        }
      }
      
      currentState.Activate(isInstant);
    }
    else
    {
      Debug.LogWarning(string.Format("[StateToggler][{0}]: Trying to set invalid state '{1}' (Available states: {2})", Id, stateId, string.Join(", ", stateIds.ToArray())));
    }
  }

  private void Update()
  {
    for (int i = 0; i < States.Length; i++)
    {
      States[i].Update();
    }
  }

  private void FixedUpdate()
  {
    for (int i = 0; i < States.Length; i++)
    {
      States[i].FixedUpdate();
    }
  }

  private void StopCurrentlyPlayingAudio()
  {
    // Kill any playing audio
    for (int i = 0; i < States.Length; i++)
    {
      if (States[i].Id == CurrentState)
      {
        if (States[i].Audio && States[i].Audio.loop)
        {
          States[i].Audio.Stop();
        }

        break;
      }
    }
  }

  // Statics

  public static StateToggler FindById(string id, Transform parent = null)
  {
    StateToggler toggler = null;

    // An empty id returns null without a warning.
    if (!string.IsNullOrEmpty(id))
    {
      StateToggler[] togglers;

      if (parent == null)
      {
        // Without a parent only active objects are searched; with one, inactive children are
        // included too.
        togglers = FindObjectsOfType<StateToggler>();
      }
      else
      {
        togglers = parent.GetComponentsInChildren<StateToggler>(true);
      }

      for (int i = 0; i < togglers.Length; i++)
      {
        if (togglers[i].Id == id)
        {
          toggler = togglers[i];
          break;
        }
      }

      if (toggler == null)
      {
        Debug.LogWarning("Couldn't find a state toggler for [" + id + "]!");
      }
    }

    return toggler;
  }
}
