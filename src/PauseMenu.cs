/*
 * Runs a pause menu that slides in front of the camera and back out. Pause toggles between Open
 * and Close. While in settings, Pause invokes _returnFromSettings instead and leaves the menu
 * open; GoToSettings sets that flag. Start localizes the texts by index and records the resting
 * position that Close snaps back to.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;

namespace CwtD
{
    public class PauseMenu : MonoBehaviour
    {
        [SerializeField] private List<LocalizedString> _localizedStrings;
        [SerializeField] private List<TextMeshPro> _texts;
        [SerializeField] private UnityEvent _returnFromSettings;

        private bool _isPaused;
        private bool _inSettings;
        private Vector3 _hiddenPosition;
        private Vector3 _startPosition;

        /// <summary>
        /// Any slide still running is stopped first, so rapid presses restart from wherever the
        /// menu currently is.
        /// </summary>
        public void Pause()
        {
            if (_inSettings)
            {
                ReturnToMainScreen();
            }
            else
            {
                StopAllCoroutines();
                _startPosition = transform.position;
                var scene = gameObject.scene;
                // Parenting under the camera and setting local rotation (0, -90, 0) turns the menu
                // relative to the camera. After unparenting, the object is moved back into the
                // scene it started in.
                gameObject.transform.parent = Camera.main.transform;
                gameObject.transform.localEulerAngles = new Vector3(0, -90, 0);
                gameObject.transform.parent = null;
                SceneManager.MoveGameObjectToScene(gameObject, scene);
                if (_isPaused)
                {
                    StartCoroutine(Close());
                }
                else
                {
                    StartCoroutine(Open());
                }
                // Flipped after the coroutine starts, so the first press opens the menu.
                _isPaused = !_isPaused;
            }
        }

        public void GoToSettings(bool toggle)
        {
            _inSettings = toggle;
        }

        private void ReturnToMainScreen()
        {
            _returnFromSettings.Invoke();
        }

        public void ExitGame()
        {
            GameManager.ChangeGameState(GameState.MainMenu);
        }

        /// <summary>
        /// Slides from 5 units left of the camera to 0.5 units in front of it. Progress grows by
        /// four times the frame time before each step, so the slide takes about a quarter second,
        /// and the end position is then set exactly.
        /// </summary>
        private IEnumerator Open()
        {
            var progress = 0f;
            var startPosition = Camera.main.transform.TransformPoint(new Vector3(-5, 0, 0.5f));
            var targetPosition = Camera.main.transform.TransformPoint(new Vector3(0, 0, 0.5f));
            while (progress < 1f)
            {
                progress += Time.deltaTime * 4;
                transform.position = Vector3.Lerp(startPosition, targetPosition, progress);
                yield return null;
            }
            transform.position = targetPosition;
        }

        /// <summary>
        /// Slides from where the menu was when Pause was pressed toward 5 units right of the
        /// camera, then jumps to the hidden position recorded in Start.
        /// </summary>
        private IEnumerator Close()
        {
            var progress = 0f;
            var targetPosition = Camera.main.transform.TransformPoint(new Vector3(5, 0, 0.5f));
            while (progress < 1f)
            {
                progress += Time.deltaTime * 4;
                transform.position = Vector3.Lerp(_startPosition, targetPosition, progress);
                yield return null;
            }
            transform.position = _hiddenPosition;
        }

        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < _texts.Count; i++)
            {
                _texts[i].text = _localizedStrings[i].GetLocalizedString();
            }
            _hiddenPosition = transform.position;
        }
    }
}
