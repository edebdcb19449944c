/*
 * Moves one particle system to a set point, nudged by a fixed offset, and plays it; stopping also
 * clears it.
 */
using UnityEngine;

namespace CwtD
{
    public class ParticlePlayer : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;
        [SerializeField] private Transform _playPosition;

        public void PlayParticle()
        {
            _particleSystem.transform.position = _playPosition.position + new Vector3(0.03f, -0.01f, 0.03f);
            _particleSystem.Play();
        }

        public void StopParticle()
        {
            _particleSystem.Stop();
            // Clear removes the particles still alive after Stop, so none linger on screen.
            _particleSystem.Clear();
        }
    }
}
