// Stand-in for the Unity engine's Playables / Timeline: an asset is just a duration; the director
// plays it for that long in game time, then raises `stopped`.
using System;

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        /// <summary>Length in seconds.</summary>
        public double duration = 1;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        /// <summary>Seconds played of the current asset.</summary>
        public double time;
        private bool _playing;

        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            if (playableAsset == null) return;
            time = 0;
            _playing = true;
        }

        public void Stop()
        {
            if (!_playing) return;
            _playing = false;
            time = 0;
            stopped?.Invoke(this);
        }

        private void Update()
        {
            if (!_playing) return;
            if (playableAsset == null) { Stop(); return; }
            time += Time.deltaTime;
            if (time >= playableAsset.duration) Stop();
        }
    }
}
