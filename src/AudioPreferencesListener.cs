/*
 * Links three settings sliders to AudioManager. On Awake, each slider is set to the stored level.
 * While the component is enabled, each slider's SliderResult event forwards the new value to
 * ChangeVolume for its mixer group.
 */
using UnityEngine;

namespace CwtD
{
    public class AudioPreferencesListener : MonoBehaviour
    {
        [SerializeField]
        private Slider masterVolume;
        [SerializeField]
        private Slider musicVolume;
        [SerializeField]
        private Slider sfxVolume;

        /// <summary>
        /// Awake runs before OnEnable, so these values are set before any handler is subscribed,
        /// and setting them never calls ChangeVolume.
        /// </summary>
        private void Awake()
        {
            masterVolume.SetSliderValue(GameManager.AudioManager.MasterVolume);
            musicVolume.SetSliderValue(GameManager.AudioManager.MusicVolume);
            sfxVolume.SetSliderValue(GameManager.AudioManager.SfxVolume);
        }
        
        private void OnEnable()
        {
            masterVolume.SliderResult += OnMasterVolumeChanged;
            musicVolume.SliderResult += OnMusicVolumeChanged;
            sfxVolume.SliderResult += OnSFXVolumeChanged;
        }

        /// <summary>
        /// Pairs with OnEnable, so re-enabling the component never adds a second handler.
        /// </summary>
        private void OnDisable()
        {
            masterVolume.SliderResult -= OnMasterVolumeChanged;
            musicVolume.SliderResult -= OnMusicVolumeChanged;
            sfxVolume.SliderResult -= OnSFXVolumeChanged;
        }


        private void OnMasterVolumeChanged(float volume)
        {
            GameManager.AudioManager.ChangeVolume(EMixer._MASTER_VOLUME, volume);
        }

        private void OnMusicVolumeChanged(float volume)
        {
            GameManager.AudioManager.ChangeVolume(EMixer._MUSIC_VOLUME, volume);
        }
        
        private void OnSFXVolumeChanged(float volume)
        {
            GameManager.AudioManager.ChangeVolume(EMixer._SFX_VOLUME, volume);
        }
    }
}
