// Stand-in for the Unity engine: audio (sources, clips, listener, settings, mixer); plain state, no sound is made: a source that starts playing names its clip on standard error.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }
    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Mode5point1 = 5, Prologic = 7 }

    /// <summary>A clip; length (seconds) is settable by whoever makes it (a non-looping play ends after it).</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
        public bool UnloadAudioData() => true;
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Playing;
        float m_StartTime;

        public AudioClip clip { get => m_Clip; set { if (!ReferenceEquals(m_Clip, value)) m_Playing = false; m_Clip = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool spatialize { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        /// <summary>True from Play until Stop/Pause, or until a non-looping clip's length has passed.</summary>
        public bool isPlaying => m_Playing && m_Clip && (loop || Time.time <= m_StartTime + m_Clip.length);
        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay) { m_Playing = m_Clip; m_StartTime = Time.time + delay; if (m_Playing) Console.Error.WriteLine("[Sound] " + m_Clip.name + (loop ? " (loop)" : "")); }
        public void Stop() => m_Playing = false;
        /// <summary>
        /// Pause acts as Stop here, so a later Play restarts the clip; Unity keeps the position for
        /// UnPause.
        /// </summary>
        public void Pause() => m_Playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioReverbFilter : Behaviour { }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
    }

    public static class AudioSettings
    {
        static AudioConfiguration config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };
        public static AudioConfiguration GetConfiguration() => config;
        public static bool Reset(AudioConfiguration config) { AudioSettings.config = config; return true; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer; exposed parameters are kept, groups and snapshots are made on demand by name.</summary>
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();
        internal AudioMixerSnapshot currentSnapshot;

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        /// <summary>
        /// Any path yields one group, made on demand; Unity returns only the matching groups,
        /// possibly none.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!groups.TryGetValue(subPath, out var g)) groups[subPath] = g = new AudioMixerGroup { name = subPath };
            return new[] { g };
        }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            // An unknown name makes a new snapshot here; Unity returns null.
            if (!snapshots.TryGetValue(name, out var s)) snapshots[name] = s = new AudioMixerSnapshot { name = name, mixer = this };
            return s;
        }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixer mixer;
        /// <summary>
        /// The switch is instant and timeToReach is ignored; Unity blends over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) { if (mixer != null) mixer.currentSnapshot = this; }
    }
}
