/*
 * Holds a chosen track for a scene object and asks AudioManager to crossfade to it, placed at
 * _vPos when isSpatial is set.
 */
using UnityEngine;

namespace CwtD
{
    public class MusicPlayer : MonoBehaviour
    {
        [SerializeField]
        private EGameMusic _music;
        
        [Header("Spatial")]
        [SerializeField]
        private bool isSpatial;
        [SerializeField]
        private Transform _vPos;

        /// <summary>
        /// Set only by ChooseSong; until then it stays 0 even if _music was set in the Inspector.
        /// </summary>
        private int _currentMusicIndex;
        public int CurrentMusicIndex => _currentMusicIndex;

        public void ChooseSong(EGameMusic _newMusic)
        {
           _currentMusicIndex = (int)_newMusic;
           _music = _newMusic;
        }

        public void ChooseSong(int _newMusic)
        {
            ChooseSong((EGameMusic)_newMusic);
        }

        public void PlayMusic()
        {
            // Stopping every coroutine on the manager first keeps an earlier fade from changing
            // the same source's volume alongside the new crossfade.
            GameManager.AudioManager.StopAllCoroutines();
            
            if (isSpatial)
            {
                GameManager.AudioManager.StartCoroutine(
                    GameManager.AudioManager.CrossfadeMusic(_music, _vPos.transform.position));
            }
            else
            {
                GameManager.AudioManager.StartCoroutine(GameManager.AudioManager.CrossfadeMusic(_music));
            }
        }
    }
}
