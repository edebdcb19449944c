/*
 * Central audio service that survives scene loads. Awake builds a fixed pool of sound-effect
 * AudioSources and one looping music AudioSource, each on its own persistent GameObject. Start
 * then restores the three saved volume levels. Effects go through PlayAudioAtLocation, which takes
 * the next pool source in round-robin order, so a new effect can cut off the oldest one still
 * sounding. Music uses the single music source, and the fade and crossfade coroutines ramp its
 * volume frame by frame, so they must be run with StartCoroutine.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;


namespace CwtD
{
    public class AudioManager : MonoBehaviour
    {
        // ACTUAL MIXER GROUPS
        [Header("Mixer Groups")]
        [SerializeField]
        private AudioMixerGroup _SFX;
        /// <summary>
        /// Output group for the music source created in Awake; each pooled effect source is routed
        /// to _SFX instead.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup _Music;
        /// <summary>
        /// ChangeVolume writes this mixer's exposed parameters by name, so the three volume-name
        /// constants below must match those parameter names.
        /// </summary>
        [SerializeField]
        private AudioMixer _Master;

        #region AUDIO CLIPS
        //SFX Clips
        [Header("SFX Clips")]
        [SerializeField]
        private AudioClip _CardPlay;
        /// <summary>
        /// Each effect clip is picked by one case in PlayAudioAtLocation; a clip left unassigned in
        /// the Inspector leaves the pooled source with no clip for that effect.
        /// </summary>
        [SerializeField]
        private AudioClip _BellToll;
        [SerializeField]
        private AudioClip _OmNom;
        [SerializeField]
        private AudioClip _Burp;
        [SerializeField]
        private AudioClip _TwoWhispers;
        [SerializeField]
        private AudioClip _Scream;
        [SerializeField]
        private AudioClip _Fall;
        [SerializeField]
        private AudioClip _Limb;
        [SerializeField]
        private AudioClip _Heal;
        [SerializeField]
        private AudioClip _Paper_Turn;
        [SerializeField]
        private AudioClip _Devil_Speak;
        [SerializeField]
        private AudioClip _Devil_Speak2;
        [SerializeField]
        private AudioClip _Candle;
        [SerializeField]
        private AudioClip _Skull_Sound;
        [SerializeField]
        private AudioClip _Recover_Card;
        [SerializeField]
        private AudioClip _Transmute_Card;
        [SerializeField]
        private AudioClip _Remove_Card;
        [SerializeField]
        private AudioClip _Damage_Magic;
        [SerializeField]
        private AudioClip _Ocean;
        [SerializeField]
        private AudioClip _Typewriter;
        [SerializeField]
        private AudioClip _Record_Scratch;
        [SerializeField]
        private AudioClip _Friend_Struggling;
        [SerializeField]
        private AudioClip _Friend_Struggling_Alt;
        [SerializeField]
        private AudioClip _Fiend_Grunt;

        //Music Clips
        [Header("Music Clips")]
        [SerializeField]
        private AudioClip _Circus;
        /// <summary>
        /// Both PlayMusic overloads pick from these clips; an enum value with no case keeps
        /// whatever clip was already on the music source.
        /// </summary>
        [SerializeField]
        private AudioClip _MainMenu;
        [SerializeField]
        private AudioClip _Wedding;
        [SerializeField]
        private AudioClip _Intro;
        [SerializeField]
        private AudioClip _Game_In_Session;
        [SerializeField]
        private AudioClip _Game_In_Session_2;
        [SerializeField]
        private AudioClip _Game_In_Session_3;

        //UI Audio
        [Header("UI Audio")]
        [SerializeField]
        private AudioClip _UI_ButtonClick;
        #endregion


        /// <summary>
        /// Pooled GameObjects
        /// </summary>
        private GameObject[] _aSFXAudioPool;
        /// <summary>
        /// Slot to use next; PlayAudioAtLocation advances it after each play and wraps it to 0 at
        /// the pool length.
        /// </summary>
        private int _iSFXAudioPoolIndex;
        private List<EGameSFX> _aEffectList = new List<EGameSFX>();
        private GameObject _goMusic;
        /// <summary>
        /// Every music method reuses this one source, so only one track plays at a time and the
        /// fades act on its volume directly.
        /// </summary>
        private AudioSource _gcActiveMusicAudioSource;
        /// <summary>
        /// Set true by both PlayMusic overloads and false by StopMusic; CrossfadeMusic reads it to
        /// decide whether to fade out first.
        /// </summary>
        private bool _musicIsPlaying = false;
        public bool MusicIsPlaying => _musicIsPlaying;
        private bool _musicIsFadingIn = false;

        /// <summary>
        /// Seconds that scale every fade rate: a fade-in adds 0.5 * deltaTime / 2 per frame, so
        /// volume climbs from 0 to its 0.5 target in about 2 seconds.
        /// </summary>
        private float fadeTime = 2;

        /// <summary>
        /// Mixer parameter names passed to AudioMixer.SetFloat, kept apart from the Constants keys
        /// used for PlayerPrefs.
        /// </summary>
        private const string MASTER_VOLUME = "masterVolume";
        private const string MUSIC_VOLUME = "musicVolume";
        private const string SFX_VOLUME = "sfxVolume";

        #region PREFERENCES
        private float _masterVolume;
        /// <summary>
        /// Holds the last linear 0–1 level given to ChangeVolume, not decibels;
        /// AudioPreferencesListener reads it to position its slider.
        /// </summary>
        public float MasterVolume 
        {
            get => _masterVolume;
            
             
            // The setter is private, so ChangeVolume is the only writer, and each new level
            // reaches both the mixer and PlayerPrefs.
            private set 
            {
                _masterVolume = value;
                // Persisted under Constants.MasterVolume, the key Start reads back.
                PlayerPrefs.SetFloat(Constants.MasterVolume, value);
            }
        }

        private float _musicVolume;
        public float MusicVolume
        {
            get => _musicVolume;
            
             
            private set 
            {
                _musicVolume = value;
                PlayerPrefs.SetFloat(Constants.MusicVolume, value);
            }
        }

        private float _sfxVolume;
        public float SfxVolume
        {
            get => _sfxVolume;
            
             
            private set 
            {
                _sfxVolume = value;
                PlayerPrefs.SetFloat(Constants.SfxVolume, value);
            }
        }
        #endregion
        /// <summary>
        /// Runs after Awake, once the sources exist. Each saved level, or 0.5 when no key is
        /// stored, goes through ChangeVolume, which also writes it back to PlayerPrefs; 0.5 becomes
        /// about -6 dB on the mixer.
        /// </summary>
        void Start()
        {
            ChangeVolume(EMixer._MASTER_VOLUME, PlayerPrefs.GetFloat(Constants.MasterVolume, 0.5f));
            ChangeVolume(EMixer._MUSIC_VOLUME, PlayerPrefs.GetFloat(Constants.MusicVolume, 0.5f));
            ChangeVolume(EMixer._SFX_VOLUME, PlayerPrefs.GetFloat(Constants.SfxVolume, 0.5f));
        }
        /// <summary>
        /// The pool and music objects are new root GameObjects, not children of this one, so each
        /// needs its own DontDestroyOnLoad call or a scene change would destroy it.
        /// </summary>
        public void Awake()
        {
            DontDestroyOnLoad(transform.gameObject);
            // The pool size is fixed here from Constants.PoolSize_AudioSFX and never grows; that
            // many effects can overlap before the oldest is reused.
            _aSFXAudioPool = new GameObject[Constants.PoolSize_AudioSFX];
            for (int x = 0; x < Constants.PoolSize_AudioSFX; x++)
            {
                _aSFXAudioPool[x] = new GameObject { name = "SFX_Pool_" + x };
                AudioSource audio = _aSFXAudioPool[x].AddComponent<AudioSource>();
                if (null != audio)
                {
                    audio.outputAudioMixerGroup = _SFX;
                    audio.maxDistance = 1.5f;
                    audio.minDistance = 0.1f;
                    audio.spread = 0.5f;
                    // With a 0.5 blend, half the output is 2D and half is 3D, and the 3D part
                    // fades linearly between 0.1 and 1.5 units from the listener.
                    audio.spatialBlend = 0.5f;
                    audio.rolloffMode = AudioRolloffMode.Linear;
                    audio.pitch = 1f;
                }
                DontDestroyOnLoad(_aSFXAudioPool[x]);
            }

            _iSFXAudioPoolIndex = 0;

            _goMusic = new GameObject { name = "AUDIO_Music" };
            _gcActiveMusicAudioSource = _goMusic.AddComponent<AudioSource>();
            _gcActiveMusicAudioSource.outputAudioMixerGroup = _Music;
            // The bypasses keep music out of the effects, listener filters and reverb zones, and
            // loop makes a track repeat until StopMusic is called.
            _gcActiveMusicAudioSource.bypassEffects = true;
            _gcActiveMusicAudioSource.bypassListenerEffects = true;
            _gcActiveMusicAudioSource.bypassReverbZones = true;
            _gcActiveMusicAudioSource.loop = true;
            // Starts fully 2D; the positioned PlayMusic overload later changes the blend to 0.2.
            _gcActiveMusicAudioSource.spatialBlend = 0;
            _gcActiveMusicAudioSource.rolloffMode = AudioRolloffMode.Custom;
            _gcActiveMusicAudioSource.minDistance = 0.1f;
            // With a maximum distance this large, distance from the listener barely changes the
            // music even when the positioned overload adds a 3D blend.
            _gcActiveMusicAudioSource.maxDistance = 100000000000;

            DontDestroyOnLoad(_goMusic);
            NextFrame();
        }

        /// <summary>
        /// Reset list each frame
        /// </summary>
        public void NextFrame()
        {
            _aEffectList.Clear();
        }

        /// <summary>
        /// Plays music based on index
        /// </summary>
        public void PlayMusic(EGameMusic iTrackIndex)
        {
            // Resets to fully 2D any 0.2 blend left by the positioned overload.
            _gcActiveMusicAudioSource.spatialBlend = 0;

            switch (iTrackIndex)
            {
                case EGameMusic._MUSIC_CIRCUS:
                    _gcActiveMusicAudioSource.clip = _Circus;
                    break;
                case EGameMusic._MAIN_MENU:
                    _gcActiveMusicAudioSource.clip = _MainMenu;
                    break;
                case EGameMusic._WEDDING:
                    _gcActiveMusicAudioSource.clip = _Wedding;
                    break;
                case EGameMusic._GAME_IN_SESSION:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session;
                    break;
                case EGameMusic._INTRO:
                    _gcActiveMusicAudioSource.clip = _Intro;
                    break;
                case EGameMusic._GAME_IN_SESSION_2:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session_2;
                    break;
                case EGameMusic._GAME_IN_SESSION_3:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session_3;
                    break;

            }

            _musicIsPlaying = true;
            // Play restarts the source from the beginning of the chosen clip, even if that clip
            // was already playing.
            _gcActiveMusicAudioSource.Play();
        }

        /// <summary>
        /// Selects the track as the other overload does, but moves the music object to vPos with a
        /// 0.2 blend; that blend stays until the plain overload resets it.
        /// </summary>
        public void PlayMusic(EGameMusic iTrackIndex, Vector3 vPos)
        {
            _gcActiveMusicAudioSource.spatialBlend = 0.2f;
            _gcActiveMusicAudioSource.transform.position = vPos;

            switch (iTrackIndex)
            {
                case EGameMusic._MUSIC_CIRCUS:
                    _gcActiveMusicAudioSource.clip = _Circus;
                    break;
                case EGameMusic._MAIN_MENU:
                    _gcActiveMusicAudioSource.clip = _MainMenu;
                    break;
                case EGameMusic._WEDDING:
                    _gcActiveMusicAudioSource.clip = _Wedding;
                    break;
                case EGameMusic._GAME_IN_SESSION:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session;
                    break;
                case EGameMusic._INTRO:
                    _gcActiveMusicAudioSource.clip = _Intro;
                    break;
                case EGameMusic._GAME_IN_SESSION_2:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session_2;
                    break;
                case EGameMusic._GAME_IN_SESSION_3:
                    _gcActiveMusicAudioSource.clip = _Game_In_Session_3;
                    break;

            }

            _musicIsPlaying = true;
            _gcActiveMusicAudioSource.Play();
        }
        #region MUSIC CONTROL

        /// <summary>
        /// Stops music from playing at current volume
        /// </summary>
        public void StopMusic()
        {
            // Stop leaves volume untouched, so the fade coroutines set the volume themselves
            // around this call.
            _gcActiveMusicAudioSource.Stop();
            _musicIsPlaying = false;
        }

        /// <summary>
        /// Fades music out after set time
        /// </summary>
        public IEnumerator FadeOutMusic()
        {
            // The saved volume is restored after the stop, so the next PlayMusic starts at the old
            // level.
            float startVolume = _gcActiveMusicAudioSource.volume;
            while (_gcActiveMusicAudioSource.volume > 0)
            {
                // Drops 0.2 per second when fadeTime is 2, so from 0.5 the loop runs about 2.5
                // seconds, waiting one frame per step.
                _gcActiveMusicAudioSource.volume -= 0.4f * Time.deltaTime / fadeTime;
                yield return null;
            }
            StopMusic();
            _gcActiveMusicAudioSource.volume = startVolume;
        }

        /// <summary>
        /// Fades music in after set time
        /// </summary>
        public IEnumerator FadeInMusic(EGameMusic iTrackIndex)
        {
            _musicIsFadingIn = true;

            // Zeroing before PlayMusic keeps the new track from being heard at the old level
            // before the ramp starts.
            _gcActiveMusicAudioSource.volume = 0f;
            PlayMusic(iTrackIndex);
            // Ramps to a fixed 0.5 whatever the earlier source volume was; the player's settings
            // act separately on the mixer.
            while (_gcActiveMusicAudioSource.volume < 0.5f)
            {
                _gcActiveMusicAudioSource.volume += 0.5f * Time.deltaTime / fadeTime;
                yield return null;
            }
            _musicIsFadingIn = false;
        }

        /// <summary>
        /// Positioned form of FadeInMusic: the same ramp to 0.5, with the track placed at vPos.
        /// </summary>
        public IEnumerator FadeInMusic(EGameMusic iTrackIndex, Vector3 vPos)
        {
            _musicIsFadingIn = true;

            _gcActiveMusicAudioSource.volume = 0;
            PlayMusic(iTrackIndex, vPos);
            while (_gcActiveMusicAudioSource.volume < 0.5f)
            {
                _gcActiveMusicAudioSource.volume += 0.5f * Time.deltaTime / fadeTime;
                yield return null;
            }
            _musicIsFadingIn = false;
        }

        /// <summary>
        /// Fades one music track out while another track fades in to play
        /// </summary>
        public IEnumerator CrossfadeMusic(EGameMusic iTrackIndex)
        {
            // Fades out only when music is playing, otherwise it goes straight to the new track;
            // both phases run in turn on the one source.
            if (_musicIsPlaying)
            {
                while (_gcActiveMusicAudioSource.volume > 0)
                {
                    // Drops 0.35 per second, so from 0.5 the fade-out takes about 1.4 seconds,
                    // quicker than FadeOutMusic.
                    _gcActiveMusicAudioSource.volume -= 0.7f * Time.deltaTime / fadeTime;
                    yield return null;
                }
            }

            StopMusic();

            // Zeroing here also covers the case where no fade-out ran and the old volume was still
            // set.
            _gcActiveMusicAudioSource.volume = 0f;
            PlayMusic(iTrackIndex);

            // Rises 0.25 per second to 0.5, which takes about 2 seconds. If the coroutine is
            // stopped partway, as MusicPlayer does with StopAllCoroutines, the volume stays
            // wherever it had reached.
            while (_gcActiveMusicAudioSource.volume < 0.5f)
            {
                _gcActiveMusicAudioSource.volume += 0.5f * Time.deltaTime / fadeTime;
                yield return null;
            }
        }

        /// <summary>
        /// Positioned form of CrossfadeMusic; the new track gets vPos and the 0.2 spatial blend.
        /// </summary>
        public IEnumerator CrossfadeMusic(EGameMusic iTrackIndex, Vector3 vPos)
        {
            if (_musicIsPlaying)
            {
                while (_gcActiveMusicAudioSource.volume > 0)
                {
                    _gcActiveMusicAudioSource.volume -= 0.7f * Time.deltaTime / fadeTime;
                    yield return null;
                }
            }

            StopMusic();

            _gcActiveMusicAudioSource.volume = 0f;
            PlayMusic(iTrackIndex, vPos);

            while (_gcActiveMusicAudioSource.volume < 0.5f)
            {
                _gcActiveMusicAudioSource.volume += 0.5f * Time.deltaTime / fadeTime;
                yield return null;
            }
        }

        #endregion

        /// <summary>
        /// Plays sound at given vector based on index
        /// </summary>
        public void PlayAudioAtLocation(Vector3 vPos, EGameSFX iSFX, float pitch = 1)
        {
            // Takes the current slot whether or not its clip has finished, and Stop cuts it off.
            // For example, with 8 pooled sources the ninth call reuses slot 0.
            var source = _aSFXAudioPool[_iSFXAudioPoolIndex].GetComponent<AudioSource>();
            source.Stop();

            switch (iSFX)
            {
                case EGameSFX._SFX_CARD:
                    source.clip = _CardPlay;
                    break;
                case EGameSFX._UI_CLICK:
                    source.clip = _UI_ButtonClick;
                    break;
                case EGameSFX._OM_NOM:
                    source.clip = _OmNom;
                    break;
                case EGameSFX._BURP:
                    source.clip = _Burp;
                    break;
                case EGameSFX._BELL_TOLL:
                    source.clip = _BellToll;
                    break;
                case EGameSFX._TWO_WHISPERS:
                    source.clip = _TwoWhispers;
                    break;
                case EGameSFX._SCREAM:
                    source.clip = _Scream;
                    break;
                case EGameSFX._FALL:
                    source.clip = _Fall;
                    break;
                case EGameSFX._LIMB:
                    source.clip = _Limb;
                    break;
                case EGameSFX._HEAL:
                    source.clip = _Heal;
                    break;
                case EGameSFX._PAPER_TURN:
                    source.clip = _Paper_Turn;
                    break;
                case EGameSFX._DEVIL_SPEAK:
                    source.clip = _Devil_Speak;
                    break;
                case EGameSFX._DEVIL_SPEAK_2:
                    source.clip = _Devil_Speak2;
                    break;
                case EGameSFX._CANDLE:
                    source.clip = _Candle;
                    break;
                case EGameSFX._SKULL_SOUND:
                    source.clip = _Skull_Sound;
                    break;

                case EGameSFX._RECOVER_CARD:
                    source.clip = _Recover_Card;
                    break;
                case EGameSFX._TRANSMUTE_CARD:
                    source.clip = _Transmute_Card;
                    break;
                case EGameSFX._REMOVE_CARD:
                    source.clip = _Remove_Card;
                    break;
                case EGameSFX._DAMAGE_MAGIC:
                    source.clip = _Damage_Magic;
                    break;
                case EGameSFX._OCEAN:
                    source.clip = _Ocean;
                    break;
                case EGameSFX._TYPEWRITER:
                    source.clip = _Typewriter;
                    break;
                case EGameSFX._RECORD_SCRATCH:
                    source.clip = _Record_Scratch;
                    break;
                case EGameSFX._FRIEND_STRUGGLING:
                    source.clip = _Friend_Struggling;
                    break;
                case EGameSFX._FRIEND_STRUGGLING_ALT:
                    source.clip = _Friend_Struggling_Alt;
                    break;
                case EGameSFX._FIEND_GRUNT:
                    source.clip = _Fiend_Grunt;
                    break;
            }
            // Pitch is set on every play, so a random pitch from one call never carries over to
            // the next use of that source.
            source.pitch = pitch;
            // Moving the pool object places the 3D part of the sound at vPos.
            _aSFXAudioPool[_iSFXAudioPoolIndex].transform.position = vPos;

            source.Play();

            _iSFXAudioPoolIndex++;
            if (_iSFXAudioPoolIndex >= _aSFXAudioPool.Length)
            {
                _iSFXAudioPoolIndex = 0;
            }
        }

        public void PlayAudio(EGameSFX iSFX, float pitch = 1)
        {
            // Plays at the manager's own position, wherever its GameObject sits.
            PlayAudioAtLocation(this.transform.position, iSFX, pitch);
        }

        /// <summary>
        /// Converts a linear level to decibels as 20 * log10(volume): 1 gives 0 dB, 0.5 about -6 dB
        /// and 0.1 -20 dB. A level of zero or below has no logarithm, so it maps to -80. The linear
        /// value, not the decibels, is what gets stored and persisted.
        /// </summary>
        public void ChangeVolume(EMixer mixer, float volume)
        {
            switch (mixer)
            {
                case EMixer._MASTER_VOLUME:
                    _Master.SetFloat(MASTER_VOLUME, volume > 0 ? Mathf.Log10(volume) * 20 : -80);
                    MasterVolume = volume;
                    break;
                case EMixer._MUSIC_VOLUME:
                    _Master.SetFloat(MUSIC_VOLUME, volume > 0 ? Mathf.Log10(volume) * 20 : -80);
                    MusicVolume = volume;
                    break;
                case EMixer._SFX_VOLUME:
                    _Master.SetFloat(SFX_VOLUME, volume > 0 ? Mathf.Log10(volume) * 20 : -80);
                    SfxVolume = volume;
                    break;
            }
        }

        /// <summary>
        /// Only the pooled effect sources are stopped; the music source is not in the pool and
        /// keeps playing.
        /// </summary>
        public void StopAllSounds()
        {
            for (int i = 0; i < _aSFXAudioPool.Length; i++)
            {
                _aSFXAudioPool[i].GetComponent<AudioSource>().Stop();
            }
        }
    }
}
