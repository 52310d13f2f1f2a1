/*
 * Plays sound effects through static calls: Awake records the instance and maps each Clips value
 * to its AudioSource, and Play looks the source up. Requests are dropped before the first
 * LateUpdate has run and while the source is inactive or disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour {

    public enum Clips {
        DefaultClick,
    }
    
    static AudioPlayer singleton = null;

    static bool isReadyToPlay = false;

    public AudioSource DefaultClick;

    Dictionary<Clips, AudioSource> ClipsToAudioSources = new Dictionary<Clips, AudioSource>();

    void Awake() {
        singleton = this;
        this.ClipsToAudioSources.Add(Clips.DefaultClick, this.DefaultClick);
    }
    
    void LateUpdate() {
        if (!isReadyToPlay) {
            // This is to keep Unity from doing a first play delay.
            isReadyToPlay = true;
        }
    }

    public static void Play(Clips clipId) {
        // Needs Awake to have run and the clip to be mapped.
        Play(singleton.ClipsToAudioSources[clipId]);
    }

    public static void Play(AudioSource source) {
        if (isReadyToPlay && source.isActiveAndEnabled) {
            source.Play();
        }
    }
}
