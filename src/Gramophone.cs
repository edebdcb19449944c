/*
 * Clickable gramophone. Every click plays a record scratch at its position. When its MusicPlayer
 * is on an in-session track, the click also moves it to the next one and crossfades to it.
 */
using UnityEngine;

namespace CwtD
{
    public class Gramophone : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private MusicPlayer _musicPlayer;

        [SerializeField]
        private Glow _glow;
        
        public Vector3 Point { get; set; }

        public void OnHoverEnter()
        {
            if (_glow == null) return;
            _glow.SetGlowIntensity(0.2f);
        }

        public void OnHoverExit()
        {
            if (_glow == null) return;
            _glow.SetGlowIntensity(0);
        }

        public void OnClickStart()
        {
            // Indexes below _GAME_IN_SESSION skip the song change and get only the scratch sound.
            if (_musicPlayer != null && _musicPlayer.CurrentMusicIndex >= (int)EGameMusic._GAME_IN_SESSION)
            {
                ChangeSongAndPlay(_musicPlayer.CurrentMusicIndex);

            }
            GameManager.AudioManager.PlayAudioAtLocation(transform.position, EGameSFX._RECORD_SCRATCH, 1);
            return;
        }

        public void OnClickRelease()
        {
            return;
        }

        private void ChangeSongAndPlay(int currentIndex)
        {
            // Steps by integer value, so it relies on the in-session tracks being consecutive in
            // the enum. Below _GAME_IN_SESSION_3 it takes the next value; otherwise it wraps back
            // to _GAME_IN_SESSION.
            if (currentIndex < (int)EGameMusic._GAME_IN_SESSION_3)
            {
                _musicPlayer.ChooseSong(currentIndex + 1);
            }
            else if (currentIndex >= (int)EGameMusic._GAME_IN_SESSION_3)
            {
                _musicPlayer.ChooseSong((int)EGameMusic._GAME_IN_SESSION);
            }
            _musicPlayer.PlayMusic();
        }
    }
}
