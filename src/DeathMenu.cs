/*
 * Shows or hides its own game object. ReturnToMainMenu switches to the main menu state and hides
 * the menu 0.17 seconds later.
 */
using UnityEngine;

namespace CwtD
{
    public class DeathMenu : MonoBehaviour
    {
        public void ToggleVisibility(bool toggle)
        {
            gameObject.SetActive(toggle);
        }

        public void ReturnToMainMenu()
        {
            GameManager.ChangeGameState(GameState.MainMenu);
            // Invoke finds the method by its name string, so renaming Disappear silently breaks
            // the delayed hide.
            Invoke("Disappear", 0.17f);
        }

        private void Disappear()
        {
            ToggleVisibility(false);
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
