// Stand-in for the Unity engine's audio (AudioClip, AudioSource, UnityEngine.Audio mixer): sounds nothing,
// keeps the values it is given and counts play time in game time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioMixerGroup outputAudioMixerGroup;
        public AudioClip clip;
        [SerializeField] private float _volume = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp(value, 0f, 1f); }
        public float pitch = 1f, spatialBlend, spread, minDistance = 1f, maxDistance = 500f;
        public bool loop, bypassEffects, bypassListenerEffects, bypassReverbZones;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        /// <summary>Seconds played of the clip.</summary>
        public float time;

        /// <summary>Plays the clip from its start; without a clip nothing plays.</summary>
        public void Play() { time = 0f; isPlaying = clip != null; }

        public void Stop() { time = 0f; isPlaying = false; }

        private void Update()
        {
            if (!isPlaying) return;
            if (clip == null) { Stop(); return; }
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else Stop();
        }
    }
}
