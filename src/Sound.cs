/*
 * Inspector data for one sound; the Range attributes only limit the volume and pitch sliders in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

namespace CwtD
{
    [Serializable]
    public class Sound
    {
        public string name;
        public AudioClip clip;

        [Range(0f, 2f)]
        public float volume;
        [Range(-1f, 2f)]
        public float pitch;

        public bool loop;
        
        [HideInInspector]
        public AudioSource audioSource; 
    }
}
