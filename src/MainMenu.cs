/*
 * Holds the main menu actions wired to buttons: starting a new game, quitting, opening the
 * language screen, and turning the camera to credits (right), settings (left) or back to the
 * front. Start caches the camera controller these camera methods use. It also fills the menu texts
 * from localized strings matched by index.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.Localization;
using UnityEngine;

namespace CwtD
{
    public class MainMenu : MonoBehaviour
    {
        /// <summary>
        /// Once StartGame sets this, nothing here clears it, so only the first call per component
        /// resets the save and starts the game.
        /// </summary>
        private bool _startingGame;
        [SerializeField] private GameObject _defaultMenuPos;
        [SerializeField] private GameObject _cameraHub;
        [SerializeField] private List<TextMeshPro> _textToTranslate;
        [SerializeField] private List<LocalizedString> _local;
        private CameraControl _cam;


        // Start is called before the first frame update
        void Start()
        {
            _cam = _cameraHub.GetComponent<CameraControl>();
            for(int i = 0; i < _textToTranslate.Count; i++)
            {
                _textToTranslate[i].text = _local[i].GetLocalizedString();
            }
        }

        // Update is called once per frame
        void Update()
        {
            
        }
        public void StartGame()
        {
            if (_startingGame == false)
            {
                _startingGame = true;
                // The save is reset and written before the state change, so the game begins from a
                // fresh base save.
                GameManager.SaveFile.ResetBase();
                GameManager.SaveFile.SaveSave();
                GameManager.ChangeGameState(GameState.InGame);
                GameManager.AudioManager.PlayAudio(EGameSFX._TYPEWRITER, 1.0f);
            }
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        public void Credits()
        {
            _cam.SetCameraMode(CameraMode.Right);
        }

        public void Settings()
        {
            _cam.SetCameraMode(CameraMode.Left);
        }

        public void BackButton()
        {
            _cam.SetCameraMode(CameraMode.Original);
        }

        public void LanguageChange()
        {
            GameManager.ChangeGameState(GameState.LanguageScreen);
        }
    }
}
