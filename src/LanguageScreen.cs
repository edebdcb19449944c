using UnityEngine;
using UnityEngine.Localization.Settings;

namespace CwtD
{
    public class LanguageScreen : MonoBehaviour
    {
        public void Toggle(bool toggle)
        {
            gameObject.SetActive(toggle);
        }

        /// <summary>
        /// The index must be valid in the available locale list or Locales throws; it is stored so
        /// it can be reused.
        /// </summary>
        public void ButtonPressed(int localeId)
        {
            PlayerPrefs.SetInt(Constants.Language, localeId);
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[localeId];
            GameManager.ChangeGameState(GameState.SplashScreen);
            Toggle(false);
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
