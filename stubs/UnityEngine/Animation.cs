// Stand-in for the Unity engine's animation, particle and rigid body types: they animate, emit and
// simulate nothing, and keep what they are given.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The state last asked for with Play or CrossFade (or set by the scene builder).</summary>
        public string CurrentState { get; set; }

        public void Play(string stateName) => CurrentState = stateName;
        public void CrossFade(string stateName, float duration) => CurrentState = stateName;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float _duration = 5f;
        public bool isPlaying { get; private set; }

        /// <summary>Like Unity's: a handle onto the system, so `var m = ps.main; m.duration = 2;` sets it.</summary>
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }

        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public float duration { get => _system._duration; set => _system._duration = value; }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] _keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Keys sorted by time.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>Linear between keys; the first/last value outside them; 0 without keys.</summary>
        public float Evaluate(float time)
        {
            if (_keys == null || _keys.Length == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Length; i++)
            {
                var a = _keys[i - 1];
                var b = _keys[i];
                if (time <= b.time)
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return _keys[_keys.Length - 1].value;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        private bool _isKinematic;
        /// <summary>Setting it true clears the velocities, as a kinematic body has none.</summary>
        public bool isKinematic
        {
            get => _isKinematic;
            set { _isKinematic = value; if (value) { velocity = Vector3.zero; angularVelocity = Vector3.zero; } }
        }
        /// <summary>Sum of what AddForce/AddTorque gave (mass 1; Force counts one frame of 1/60 s). Nothing moves.</summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!_isKinematic) velocity = velocity + (mode == ForceMode.Impulse ? force : force * (1f / 60f));
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!_isKinematic) angularVelocity = angularVelocity + (mode == ForceMode.Impulse ? torque : torque * (1f / 60f));
        }
    }
}
