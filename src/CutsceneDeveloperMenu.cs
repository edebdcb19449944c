/*
 * Debug menu that shows every sequence of the scene's CutsceneManager as a button and lets a
 * tester jump straight to one. Start finds the manager, clones the button template once per
 * sequence and links each clone back to this menu. A clone's Pressed calls PressedSequenceButton,
 * which writes two save counters from the input fields, sets the manager's DebugReset, hides the
 * menu and plays the chosen sequence. The M key shows or hides the menu and the R key reloads the
 * main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

namespace CwtD
{
    public class CutsceneDeveloperMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject _menuParent;
        [SerializeField]
        private GameObject _buttonBase;
        [SerializeField]
        private Transform _buttonListContent;

        [SerializeField]
        private TMP_InputField _playerLimbCountField;
        [SerializeField]
        private TMP_InputField _friend1LimbCountField;
        [SerializeField]
        private TMP_InputField _friend2LimbCountField;
        [SerializeField]
        private TMP_InputField _lostLimbsField;
        [SerializeField]
        private TMP_InputField _deadFriendsField;
        [SerializeField]
        private TMP_InputField _gamesPlayedField;

        [SerializeField]
        private TextMeshProUGUI _sequencesKeepPlayingButtonText;

        private bool _sequencesKeepPlaying = true;
        private CutsceneManager _cutsceneManager;

        private void Start()
        {
            // Found by object name, so an object named CutsceneManager must exist in a loaded
            // scene; its Sequences list is filled in its own Start, which is also where this menu
            // scene is loaded additively.
            _cutsceneManager = GameObject.Find("CutsceneManager").GetComponent<CutsceneManager>();

            foreach (Sequence x in _cutsceneManager.Sequences)
            {
                GameObject newButton = Instantiate(_buttonBase, _buttonListContent);
                newButton.GetComponentInChildren<TextMeshProUGUI>().text = x.Name + " (" + x.GUID + ")";

                CutsceneDeveloperMenuSequenceButton seqButton = newButton.GetComponentInChildren<CutsceneDeveloperMenuSequenceButton>();
                seqButton.Sequence = x;
                seqButton.Menu = this;
            }

            _playerLimbCountField.text = "3";
            _friend1LimbCountField.text = "3";
            _friend2LimbCountField.text = "3";
            _lostLimbsField.text = "0";
            _deadFriendsField.text = "0";
            _gamesPlayedField.text = "0";
        }

        private bool _menuVisible = true;
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                ToggleMenuVisibility();
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                ResetScene();
            }
        }

        private void ToggleMenuVisibility()
        {
            _menuVisible = !_menuVisible;
            _menuParent.SetActive(_menuVisible);
        }

        public void ResetScene()
        {
            SceneManager.LoadScene(Constants.MainSceneName, LoadSceneMode.Single);
        }

        public void PressedSequenceButton(Sequence sequence)
        {            
            // int.Parse throws on empty or non-numeric text, which stops the method before the
            // menu hides or anything plays.
            GameManager.SaveFile.HowManyLimbsHasThePlayerLostInTotal = int.Parse(_lostLimbsField.text);
            GameManager.SaveFile.HowManyTimesHaveFriendsDiedInTotal = int.Parse(_deadFriendsField.text);

            // With keep-playing off, the manager reloads the main scene when this sequence ends
            // instead of moving on to its follower.
            _cutsceneManager.DebugReset = !_sequencesKeepPlaying;

            ToggleMenuVisibility();
            _cutsceneManager.PlaySequence(sequence);
        }

        public void StartGameNormal()
        {
            // Plays the StartPoint sequence whose GamesPlayed matches the typed count; the menu
            // stays visible.
            _cutsceneManager.PlayStartSequence(int.Parse(_gamesPlayedField.text));
        }

        public void SequencesKeepPlayingPressed()
        {
            _sequencesKeepPlaying = !_sequencesKeepPlaying;
            _sequencesKeepPlayingButtonText.text = _sequencesKeepPlaying ? "Keep playing sequences? : TRUE" : "Keep playing sequences? : FALSE";
        }
    }
}
