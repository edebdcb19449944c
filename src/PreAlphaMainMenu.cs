/*
 * Menu actions: forces 1920 by 1080 full screen at start, loads either of two scenes by name, or
 * quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CwtD
{
    public class PreAlphaMainMenu : MonoBehaviour
    {
        private void Start()
        {
            Screen.SetResolution(1920, 1080, true);
        }

        public void GoTo2DProto() => SceneManager.LoadScene("SampleScene");
        public void GoTo3DPreview() => SceneManager.LoadScene(Constants.MainSceneName);
        public void Quit() => Application.Quit();
    }
}
