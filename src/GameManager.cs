/*
 * Keeps one scene-resident manager that owns the game's high-level state and the shared components
 * other code reaches through static accessors. On Awake it registers itself, then uses the stored
 * language preference to pick the first screen: the language screen or the splash screen.
 * ChangeGameState records the new state. For the menu, game and language screens it also runs the
 * ChangeScene coroutine, which fades out, unloads every loaded scene except build index 0, loads
 * the target scene additively and fades back in. CreateNewPersistent presets the state before the
 * persistent scene loads, so that for any state other than None the new manager's Awake skips the
 * boot screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Localization.Settings;

namespace CwtD
{
    /// <summary>
    /// The all powerful static Game Manager.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// The instance of the GameManager
        /// </summary>
        public static GameManager Instance;

        /// <summary>
        /// The current GameStatem this determines which screen the player is shown
        /// </summary>
        public static GameState GameState { get; private set; }

        /// <summary>
        /// The current GameState when InGame - used for input gathering
        /// </summary>
        public static InGameState InGameState { get; private set; }

        /// <summary>
        /// The current state of the main menu.
        /// </summary>
        public static MainMenuSubmenu MainMenuSubmenu { get; private set; }

        /// <summary>
        /// Accessor for the Raycaster
        /// </summary>
        public static Raycaster Raycaster { get => Instance._raycaster; }

        /// <summary>
        /// Accessor for the Subtitles
        /// </summary>
        public static Subtitles Subtitles { get => Instance._subtitles; }

        /// <summary>
        /// Accessor for the DialoguePrompt
        /// </summary>
        public static DialoguePrompt DialoguePrompt { get => Instance._dialoguePrompt; }

        /// <summary>
        /// Accessor for the CameraEffects
        /// </summary>
        public static CameraEffects CameraEffects { get => Instance._cameraEffects; }

        /// <summary>
        /// Accessor for the AudioManager
        /// </summary>
        public static AudioManager AudioManager { get => Instance._audioManager; }

        /// <summary>
        /// The storage container that holds persistent data between save slots.
        /// </summary>
        public static SaveFile SaveFile { get => Instance._saveFile; set => Instance._saveFile = value; }


        #region MonoBehaviours
        /// <summary>
        /// These references are exposed through the static accessors above. Those accessors read
        /// through Instance, so using any of them before Awake assigns Instance throws a
        /// NullReferenceException.
        /// </summary>
        [SerializeField]
        Raycaster _raycaster;

        [SerializeField]
        Subtitles _subtitles;

        [SerializeField]
        DialoguePrompt _dialoguePrompt;

        [SerializeField]
        CameraEffects _cameraEffects;

        [SerializeField]
        AudioManager _audioManager;

        [SerializeField]
        private LanguageScreen _languageScreen;

        [SerializeField]
        private DeathMenu _deathMenu;
        #endregion


        #region Non accessables

        /// <summary>
        /// This is created at the end of Awake, after the first state change, so it is still null
        /// while that change runs.
        /// </summary>
        private SaveFile _saveFile;

        #endregion


        #region Events
        void Awake()
        {
            // A second manager throws here instead of replacing or destroying anything.
            if (Instance != null)
            {
                throw new System.ApplicationException("There can ever be only one GameManager! Something is very wrong...");
            }
            // Instance must be set before the next line, since CameraEffects and every static path
            // in ChangeGameState read through it.
            Instance = this;
            CameraEffects.ClearBlood();

            // A stored -1, or no stored value at all, means no language has been picked yet.
            if (PlayerPrefs.GetInt(Constants.Language, -1) == -1)
            {
                // GameState is still None only when nothing has set it; CreateNewPersistent
                // presets it, so a reloaded persistent scene skips both branches.
                if (GameState == GameState.None)
                {
                    ChangeGameState(GameState.LanguageScreen);
                }
            }
            else
            {
                if (GameState == GameState.None)
                {
                    // The stored integer indexes AvailableLocales, e.g. a stored 1 selects the
                    // second available locale.
                    LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[PlayerPrefs.GetInt(Constants.Language, -1)];
                    ChangeGameState(GameState.SplashScreen);

                }
            }
            _saveFile = new SaveFile();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Changes the game state, loads up the required screen
        /// </summary>
        /// <param name="newState">The new state</param>
        public static void ChangeGameState(GameState newState)
        {
            // Re-entering the current state is refused with an error, so it cannot be used to
            // reload a screen.
            if (GameState == newState)
            {
                Debug.LogError("Can't change the state because we are already in that state!");
                return;
            }
            CameraEffects.ClearBlood();
            switch (newState)
            {
                case GameState.GameStarted:
                    // This throws before GameState is assigned, leaving the state unchanged.
                    throw new System.InvalidOperationException("Cannot change game state to GameStarted since the game has already started!");

                case GameState.SplashScreen:
                    // The splash scene is loaded on top of the current scenes, without the fade or
                    // unloading done by ChangeScene.
                    SceneManager.LoadSceneAsync(Constants.SplashScreenSceneName, LoadSceneMode.Additive);
                    break;

                case GameState.MainMenu:
                    AudioManager.StopAllSounds();
                    MainMenuSubmenu = MainMenuSubmenu.Main;
                    // The scene swap runs as a coroutine on this manager, while the music
                    // crossfade runs in parallel on AudioManager.
                    Instance.StartCoroutine(Instance.ChangeScene(Constants.MainMenuSceneName));
                    AudioManager.StartCoroutine(AudioManager.CrossfadeMusic(EGameMusic._MAIN_MENU));
                    break;

                case GameState.InGame:
                    AudioManager.StopAllSounds();
                    InGameState = InGameState.None;
                    Instance.StartCoroutine(Instance.ChangeScene(Constants.MainSceneName));
                    AudioManager.StartCoroutine(AudioManager.CrossfadeMusic(EGameMusic._INTRO));
                    break;

                case GameState.LanguageScreen:
                    // The empty name tells ChangeScene to unload scenes and show the language
                    // screen instead of loading a scene.
                    Instance.StartCoroutine(Instance.ChangeScene(""));
                    break;
            }
            // The state is assigned right away, before the coroutine has finished loading the new
            // scene.
            GameState = newState;
        }

        /// <summary>
        /// Changes the game state InGame
        /// </summary>
        /// <param name="inGameState">new InGame State</param>
        public static void SetInGameState(InGameState inGameState)
        {
            InGameState = inGameState;
        }

        /// <summary>
        /// Creates a new persistent scene - used when loading a game.
        /// </summary>
        /// <param name="currentState">Used to persist the state after loading</param>
        public static void CreateNewPersistent(GameState currentState)
        {
            // This requires that no manager exists, which means the persistent scene is not loaded
            // yet.
            if (Instance != null)
            {
                throw new System.InvalidOperationException("Cannot create a new persistent scene when one already exists!");
            }
            GameState = currentState;
            SceneManager.LoadSceneAsync(Constants.PersistentSceneName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// This coroutine swaps every non-persistent scene for newScene behind a camera fade, or
        /// for the language screen when newScene is empty.
        /// </summary>
        IEnumerator ChangeScene(string newScene)
        {
            AudioManager.FadeOutMusic();
            _cameraEffects.SceneTransitionFade(true);
            List<Scene> nonPersistentScenes = new List<Scene>();
            // The list is built before the wait, so scenes loaded during the fade are not unloaded
            // by this call.
            for (int i = 0; i < SceneManager.loadedSceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                // Build index 0 is kept as the persistent scene; e.g. with scenes of build index 0
                // and 3 loaded, only the scene with index 3 is unloaded.
                if (scene.buildIndex != 0)
                {
                    nonPersistentScenes.Add(scene);
                }
            }

            // Nothing is unloaded until CameraEffects reports SceneTransitionInProgress.
            yield return new WaitUntil(() => _cameraEffects.SceneTransitionInProgress);

            foreach (Scene scene in nonPersistentScenes)
            {
                SceneManager.UnloadSceneAsync(scene);
            }

            // The language screen is hidden on every transition and shown again only on the
            // empty-name path.
            _languageScreen.Toggle(false);
            if (newScene != "")
            {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(newScene, LoadSceneMode.Additive);
                // This polls once per frame, so the camera reset and fade-in happen only after the
                // new scene is fully loaded.
                while (!asyncLoad.isDone)
                {
                    yield return null;
                }
            }
            else
            {
                _languageScreen.Toggle(true);
            }

            // Camera.main returns to its local origin and default rotation after every swap.
            Camera.main.transform.localPosition = Vector3.zero;
            Camera.main.transform.localRotation = Quaternion.identity;
            _cameraEffects.SceneTransitionFade(false);
        }

        public static void UnlockBit(int index)
        {
        }

        /// <summary>
        /// This reads through Instance, so it needs a live manager with a death menu assigned.
        /// </summary>
        public static void ShowDeathScreen()
        {
            Instance._deathMenu.ToggleVisibility(true);
        }
        #endregion


        private void Update()
        {
        }
    }
}
