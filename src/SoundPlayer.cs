/*
 * Plays one configured effect through AudioManager at this object's position, and does so each
 * time the object is enabled unless _playOnEnable is cleared.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace CwtD
{
    public class SoundPlayer : MonoBehaviour
    {
        [SerializeField]
        private EGameSFX _soundEffect;

        [Header("Pitch")]
        [SerializeField]
        private bool _randomPitch;

        [Range(0f, 2f)]
        [SerializeField]
        private float _pitchMin, _pitchMax;

        [SerializeField]
        private bool _playOnEnable = true;

        private void OnEnable()
        {
            if (!_playOnEnable)
                return;

            PlaySound();
        }

        public void PlaySound()
        {
            // Without random pitch the effect plays at pitch 1; with it, a new float between
            // _pitchMin and _pitchMax is drawn for each play.
            if (!_randomPitch)
                GameManager.AudioManager.PlayAudioAtLocation(transform.position, _soundEffect);

            else
                GameManager.AudioManager.PlayAudioAtLocation(transform.position, _soundEffect,
                    UnityEngine.Random.Range(_pitchMin, _pitchMax));
        }
    }
}
