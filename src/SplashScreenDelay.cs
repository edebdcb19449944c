/*
 * Holds the splash screen for a set time, then asks GameManager to switch to the main menu exactly
 * once. Any key press after the first 0.2 s ends the wait early; presses before that are ignored.
 */
using UnityEngine;

namespace CwtD
{
    public class SplashScreenDelay : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private float _delayUntilMainMenu = 1f;

        private float _delayStartDuration;
        private bool _exiting;

        #endregion

        // Unity Methods

        #region Unity Methods

        private void Start()
        {
            // Keeps the starting value so the 0.2 s grace window can be measured against the
            // falling countdown.
            _delayStartDuration = _delayUntilMainMenu;
        }

        private void Update()
        {
            _delayUntilMainMenu -= Time.deltaTime;

            if (_delayUntilMainMenu < _delayStartDuration - 0.2f && Input.anyKeyDown)
                _delayUntilMainMenu = 0f;

            if (_delayUntilMainMenu <= 0f && !_exiting)
            {
                // The flag stops the transition from repeating on later frames while the countdown
                // keeps going negative.
                _exiting = true;
                TransitionToMainMenu();
            }
        }

        #endregion

        // Private Methods

        #region Private Methods

        private void TransitionToMainMenu()
        {
            GameManager.ChangeGameState(GameState.MainMenu);
        }

        #endregion
    }
}
