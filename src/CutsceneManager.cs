/*
 * Runs a graph of cutscene sequences, where each Sequence does one job (timeline and subtitles,
 * prompt, card game, flag write or branch) and names its followers by GUID in TargetGUIDs.
 * PlaySequence makes a sequence current, sets the in-game state, starts its work and raises one
 * in-progress flag per running part; handlers for the director, subtitles, prompt and gameplay
 * manager events clear those flags. Update polls every frame, and once no flag is set it calls
 * DoNextSequence, which picks the follower by type and plays it. The same Update eases the camera
 * toward targets set by the public camera setters, and the other public methods forward animation,
 * camera-effect and music requests to shared managers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace CwtD
{
    public class CutsceneManager : MonoBehaviour
    {
        [SerializeField]
        private PlayableDirector _director;
        [SerializeField]
        private GameplayManager _gameplayManager;
        [SerializeField]
        private Transform _cameraTransform;
        [SerializeField]
        private CutsceneCameraControl _cutsceneCameraControl;

        /// <summary>
        /// Sequence whose work is running or has just ended; Update advances only while it is
        /// non-null, and it stays set when advancing fails, so a failed step is tried and logged
        /// again every frame.
        /// </summary>
        private Sequence _currentSequence;
        /// <summary>
        /// Replaced in Start by the database asset's list; lookups scan it in order, so with
        /// duplicate GUIDs or start points the first entry wins.
        /// </summary>
        public List<Sequence> Sequences;
        public SaveFile SaveFile;

        private Subtitles _subtitles;
        private DialoguePrompt _dialoguePrompt;

        /// <summary>
        /// Set only through InEditor; when set before Start, the developer menu scene is loaded
        /// instead of playing the save's start sequence.
        /// </summary>
        private bool _inEditor = false;

        /// <summary>
        /// One flag per running part of the current sequence; PlaySequence sets them, their event
        /// handlers or AnswerPrompt clear them, and all four must be false before the graph
        /// advances.
        /// </summary>
        private bool _timelineInProgress = false;
        private bool _dialogueInProgress = false;
        private bool _promptInProgress = false;
        private bool _gameInProgress = false;
        private bool _goingToMainMenu = false;

        /// <summary>
        /// Answer index from the last prompt; DoNextSequence uses it to index the prompt sequence's
        /// TargetGUIDs.
        /// </summary>
        private int _selectedPrompt;

        /// <summary>
        /// When true, the main scene is reloaded once the current sequence ends instead of
        /// advancing to its follower.
        /// </summary>
        public bool DebugReset = false;

        private Animator _animator;
        /// <summary>
        /// Camera tween state: each eased move or turn runs from the Old value to the Target value
        /// while its Progress climbs from 0 to 1 and its Changes flag stays set.
        /// </summary>
        private Vector3 _cameraTargetPosition;
        private Quaternion _cameraTargetRotation;
        private Vector3 _cameraOldPosition;
        private Quaternion _cameraOldRotation;
        private bool _cameraPositionChanges;
        private bool _cameraRotationChanges;
        private float _cameraPositionProgress;
        private float _cameraRotationProgress;

        private bool _sequenceInProgress { get { return _dialogueInProgress || _timelineInProgress || _promptInProgress || _gameInProgress; } }

        /// <summary>
        /// Passed to Animator.CrossFade, which treats it as a normalized duration, so 0.2 means a
        /// fifth of the current state's length.
        /// </summary>
        private float _crossFadeDuration = 0.2f;
        /// <summary>
        /// Progress added per second, so 1.0 makes a move or turn last one second and 2.0 half a
        /// second.
        /// </summary>
        private float _cameraMovementSpeed = 1.0f;
        private float _cameraRotationSpeed = 1.0f;
        private float _wakingUpSpeed = 1.0f;

        private void Start()
        {

            _currentSequence = null;

            _subtitles = GameManager.Subtitles;
            _dialoguePrompt = GameManager.DialoguePrompt;

            _subtitles.InputSubtitlesEnded += OnSubtitlesFinished;
            _dialoguePrompt.PromptAnswered += OnPromptAnswered;

            // Sequences then refers to the asset's own list, which the developer menu also reads.
            CutsceneDB db = Resources.Load(Constants.CutsceneDBResourcesPath) as CutsceneDB;
            Sequences = db.Sequences;
            SaveFile = GameManager.SaveFile;

            // Editor runs stop here: nothing plays until the developer menu starts a sequence.
            if (_inEditor)
            {
                SceneManager.LoadScene("CutsceneDeveloperMenu", LoadSceneMode.Additive);
                return;
            }

            // A normal run begins at the StartPoint sequence whose GamesPlayed equals the save's
            // games-played count.
            PlayStartSequence(GameManager.SaveFile.GamesPlayed);
        }

        /// <summary>
        /// Director and gameplay events are hooked here, while subtitles and prompt are first hooked
        /// in Start because their references only exist after Start runs; a later enable hooks them
        /// again.
        /// </summary>
        private void OnEnable()
        {
            _director.stopped += OnTimelineFinished;
            _gameplayManager.GameFinished += OnGameFinished;
            if (_subtitles != null)
            {
                _subtitles.InputSubtitlesEnded += OnSubtitlesFinished;
                _dialoguePrompt.PromptAnswered += OnPromptAnswered;
            }
        }

        private void OnDisable()
        {
            _director.stopped -= OnTimelineFinished;
            _subtitles.InputSubtitlesEnded -= OnSubtitlesFinished;
            _dialoguePrompt.PromptAnswered -= OnPromptAnswered;
            _gameplayManager.GameFinished -= OnGameFinished;
        }

        /// <summary>
        /// Only takes effect if called before this component's Start runs.
        /// </summary>
        public void InEditor()
        {
            _inEditor = true;
        }

        /// <summary>
        /// These handlers only clear flags; moving to the next sequence is left to Update.
        /// </summary>
        private void OnTimelineFinished(PlayableDirector playableDirector)
        {
            _timelineInProgress = false;
        }

        private void OnSubtitlesFinished()
        {
            _dialogueInProgress = false;
        }

        private void OnPromptAnswered()
        {
            _dialoguePrompt.ToggleVisibility(false);
            // The answer index is read here and used by the next DoNextSequence call.
            _selectedPrompt = _dialoguePrompt.PromptAnswer;
            _promptInProgress = false;
        }

        private void OnGameFinished()
        {
            _gameInProgress = false;
        }

        private void Update()
        {
            if (_cameraPositionChanges)
            {
                _cameraPositionProgress += _cameraMovementSpeed * Time.deltaTime;
                // Progress grows linearly and the sine turns it into an ease-in-out factor:
                // progress 0 gives sin(-π/2)/2+0.5 = 0, 0.5 gives 0.5 and 1 gives 1, so motion is
                // slow at both ends and fastest midway.
                _cameraTransform.position = Vector3.Lerp(_cameraOldPosition, _cameraTargetPosition, Mathf.Sin((_cameraPositionProgress - 0.5f) * Mathf.PI) / 2 + 0.5f);

                // The last frame can push progress past 1, where the sine factor dips back below
                // 1, so the camera is snapped to the exact target and the move ends.
                if (_cameraPositionProgress >= 1.0f)
                {
                    _cameraPositionChanges = false;
                    _cameraTransform.position = _cameraTargetPosition;
                }
            }

            if (_cameraRotationChanges)
            {
                // Same easing as the move but with its own progress and speed, so a turn and a
                // move can overlap and finish at different times.
                _cameraRotationProgress += _cameraRotationSpeed * Time.deltaTime;
                _cameraTransform.rotation = Quaternion.Lerp(_cameraOldRotation, _cameraTargetRotation, Mathf.Sin((_cameraRotationProgress - 0.5f) * Mathf.PI) / 2 + 0.5f);

                if (_cameraRotationProgress >= 1.0f)
                {
                    _cameraRotationChanges = false;
                    _cameraTransform.rotation = _cameraTargetRotation;
                }
            }

            // Sequences that start no work (flag writes, branches, start and end points) raise no
            // flag, so they pass through here on the next frame.
            if (!_sequenceInProgress)
            {
                if(_currentSequence != null)
                {
                    // DebugReset replaces advancing with a reload of the main scene, so only one
                    // sequence plays.
                    if(DebugReset)
                    {
                        SceneManager.LoadScene(Constants.MainSceneName, LoadSceneMode.Single);
                        return;
                    }
                    DoNextSequence();
                }
            }
        }

        /// <summary>
        /// Chooses and plays the follower of the finished sequence; on a bad target list it logs
        /// and returns without changing _currentSequence.
        /// </summary>
        private void DoNextSequence()
        {
            switch (_currentSequence.SequenceType)
            {
                case SequenceType.Prompt:
                    // The answer index selects the target directly: answer 2 plays TargetGUIDs[2],
                    // and an index at or past Count is refused.
                    if (_selectedPrompt >= _currentSequence.TargetGUIDs.Count)
                    {
                        Debug.LogError("Prompt answer index was too high!");
                        YouBrokeIt();
                        return;
                    }
                    
                    PlaySequence(_currentSequence.TargetGUIDs[_selectedPrompt]);
                    break;
                
                case SequenceType.Condition:
                    // Branches need two targets: index 0 for a true result and index 1 for false;
                    // extra targets are ignored.
                    if(_currentSequence.TargetGUIDs.Count < 2)
                    {
                        Debug.LogError("Not all results had following sequences!");
                        YouBrokeIt();
                        return;
                    }

                    if (CheckCondition(_currentSequence))
                    {
                        PlaySequence(_currentSequence.TargetGUIDs[0]);
                    }
                    else
                    {
                        PlaySequence(_currentSequence.TargetGUIDs[1]);
                    }
                    break;
                // Same two-target layout as Condition, decided by a stored save flag instead of
                // counters.
                case SequenceType.CheckFlag:
                    if(_currentSequence.TargetGUIDs.Count < 2)
                    {
                        Debug.LogError("Not all results had following sequences!");
                        YouBrokeIt();
                        return;
                    }

                    if (GetFlagValue(_currentSequence.FlagId))
                    {
                        PlaySequence(_currentSequence.TargetGUIDs[0]);
                    }
                    else
                    {
                        PlaySequence(_currentSequence.TargetGUIDs[1]);
                    }
                    break;

                // _currentSequence stays on the end point, so this branch runs again every frame;
                // the guard in EndGame stops the save and state change from repeating.
                case SequenceType.EndPoint:
                    EndGame();
                    break;

                // Timeline, SetFlag, Game, StartPoint and any other type go to the first target;
                // an empty list logs and leaves the graph on this sequence.
                default:

                    if (_currentSequence.TargetGUIDs.Count == 0)
                    {
                        YouBrokeIt();
                        return;
                    }
                    PlaySequence(_currentSequence.TargetGUIDs[0]);
                    break;
            }


        }

        /// <summary>
        /// True only when all three counter tests pass; each test compares a save counter with the
        /// sequence's number, or passes outright when set to Ignore.
        /// </summary>
        private bool CheckCondition(Sequence sequence)
        {
            bool lostLastGameResult = false;
            bool lostInTotalResult = false;
            bool friendsDiedResult = false;

            // An equation value with no case here leaves the test false, which fails the whole
            // condition.
            switch (sequence.HowManyLimbsHasThePlayerLostLastGameEquation)
            {
                case Equation.Ignore:
                    lostLastGameResult = true;
                    break;
                case Equation.Equals:
                    lostLastGameResult = sequence.HowManyLimbsHasThePlayerLostLastGame == SaveFile.HowManyLimbsHasThePlayerLostLastGame;
                    break;
                case Equation.DoesNotEqual:
                    lostLastGameResult = !(sequence.HowManyLimbsHasThePlayerLostLastGame == SaveFile.HowManyLimbsHasThePlayerLostLastGame);
                    break;
                // The save value is on the left: IsGreaterThan with sequence 2 and save 3 tests 2
                // < 3, which is true, so it means the save counter is greater than the sequence's
                // number.
                case Equation.IsGreaterThan:
                    lostLastGameResult = sequence.HowManyLimbsHasThePlayerLostLastGame < SaveFile.HowManyLimbsHasThePlayerLostLastGame;
                    break;
                case Equation.IsLessThan:
                    lostLastGameResult = sequence.HowManyLimbsHasThePlayerLostLastGame > SaveFile.HowManyLimbsHasThePlayerLostLastGame;
                    break;
            }

            switch (sequence.HowManyLimbsHasThePlayerLostInTotalEquation)
            {
                case Equation.Ignore:
                    lostInTotalResult = true;
                    break;
                case Equation.Equals:
                    lostInTotalResult = sequence.HowManyLimbsHasThePlayerLostInTotal == SaveFile.HowManyLimbsHasThePlayerLostInTotal;
                    break;
                case Equation.DoesNotEqual:
                    lostInTotalResult = !(sequence.HowManyLimbsHasThePlayerLostInTotal == SaveFile.HowManyLimbsHasThePlayerLostInTotal);
                    break;
                case Equation.IsGreaterThan:
                    lostInTotalResult = sequence.HowManyLimbsHasThePlayerLostInTotal < SaveFile.HowManyLimbsHasThePlayerLostInTotal;
                    break;
                case Equation.IsLessThan:
                    lostInTotalResult = sequence.HowManyLimbsHasThePlayerLostInTotal > SaveFile.HowManyLimbsHasThePlayerLostInTotal;
                    break;
            }

            switch (sequence.HowManyTimesHaveFriendsDiedInTotalEquation)
            {
                case Equation.Ignore:
                    friendsDiedResult = true;
                    break;
                case Equation.Equals:
                    friendsDiedResult = sequence.HowManyTimesHaveFriendsDiedInTotal == SaveFile.HowManyTimesHaveFriendsDiedInTotal;
                    break;
                case Equation.DoesNotEqual:
                    friendsDiedResult = !(sequence.HowManyTimesHaveFriendsDiedInTotal == SaveFile.HowManyTimesHaveFriendsDiedInTotal);
                    break;
                case Equation.IsGreaterThan:
                    friendsDiedResult = sequence.HowManyTimesHaveFriendsDiedInTotal < SaveFile.HowManyTimesHaveFriendsDiedInTotal;
                    break;
                case Equation.IsLessThan:
                    friendsDiedResult = sequence.HowManyTimesHaveFriendsDiedInTotal > SaveFile.HowManyTimesHaveFriendsDiedInTotal;
                    break;
            }

            return (lostLastGameResult && lostInTotalResult && friendsDiedResult);
        }

        private void YouBrokeIt()
        {
            Debug.LogError("No valid sequence!");
        }

        /// <summary>
        /// Only FlagStateEnum.True stores true; False stores false.
        /// </summary>
        private void SetFlag(int flagId, Sequence.FlagStateEnum flagState)
        {
            GameManager.SaveFile.SetFlagValue(flagId, flagState == Sequence.FlagStateEnum.True);
        }

        private bool GetFlagValue(int flagId)
        {
            return GameManager.SaveFile.GetFlagValue(flagId);
        }

        private void EndGame()
        {
            // The guard makes the reset, save and state change happen once, though Update keeps
            // calling this while the end point stays current.
            if (_goingToMainMenu)
                return;

            _goingToMainMenu = true;

            // The save is written after ResetBase, so the reset state is what gets stored.
            GameManager.SaveFile.ResetBase();
            GameManager.SaveFile.SaveSave();

            GameManager.ChangeGameState(GameState.MainMenu);
        }

        /// <summary>
        /// Linear scan that returns the first sequence with a matching GUID, or null when none
        /// matches.
        /// </summary>
        private Sequence FindSequenceByGUID(string guid)
        {
            Sequence returnSequence = null;
            for (int i = 0; i < Sequences.Count; i++)
            {
                if (Sequences[i].GUID == guid)
                {
                    returnSequence = Sequences[i];
                    break;
                }
            }

            return returnSequence;
        }

        public void PlaySequence(string guid)
        {
            Sequence sequence = FindSequenceByGUID(guid);
            // An unknown GUID logs and returns with the current sequence unchanged, so Update
            // repeats the same lookup next frame.
            if(sequence == null)
            {
                Debug.LogError("There is no sequence for the GUID " + guid);
                YouBrokeIt();
                return;
            }
            PlaySequence(sequence);     
        }

        public void PlaySequence(Sequence sequence)
        {
            // Game and Prompt sequences get their own in-game state; every other type, branches
            // included, is reported as a cutscene.
            if(sequence.SequenceType == SequenceType.Game)
            {
                GameManager.SetInGameState(InGameState.CardGameIn);
            }
            else if(sequence.SequenceType == SequenceType.Prompt)
            {
                GameManager.SetInGameState(InGameState.Prompt);
            }
            else
            {
                GameManager.SetInGameState(InGameState.CutsceneIn);
            }


            // Set before the work starts, so the event handlers and Update refer to this sequence.
            _currentSequence = sequence;

            switch (sequence.SequenceType)
            {
                // Timeline and subtitles can both run; Update waits until the director has stopped
                // and the subtitles have ended.
                case SequenceType.Timeline:
                    if (sequence.Timeline != null)
                    {
                        _timelineInProgress = true;
                        PlayTimeline(sequence.Timeline);
                    }
                    if(sequence.Lines.Count > 0)
                    {
                        _dialogueInProgress = true;
                        SetSubtitles(sequence.Speaker, sequence.Lines);
                    }

                    // With neither part present no flag is raised, and the graph moves on the next
                    // frame.
                    if(sequence.Timeline == null && sequence.Lines.Count == 0)
                    {
                        Debug.LogWarning("Sequence called \"" + sequence.Name + "\" (" + sequence.GUID + ") has no timeline or dialogue! This is probably unintended!");
                    }

                    break;
                // A flag write finishes at once; types without a case here, such as StartPoint,
                // Condition, CheckFlag and EndPoint, start nothing and are resolved in
                // DoNextSequence.
                case SequenceType.SetFlag:
                    SetFlag(_currentSequence.FlagId, _currentSequence.FlagState);
                    break;
                // The target GUIDs go to the prompt as well; _promptInProgress is cleared by the
                // PromptAnswered event or by AnswerPrompt.
                case SequenceType.Prompt:
                    _promptInProgress = true;
                    Prompt(sequence.PromptQuestion, sequence.Prompts, sequence.TargetGUIDs);
                    break;
                // The card game counts as running until the gameplay manager raises GameFinished.
                case SequenceType.Game:
                    _gameInProgress = true;
                    StartGame(sequence.GameType, sequence.SpecialCardWhiteList);
                    break;
            }
        }

        private void StartGame(GameType gameType, List<SpecialCard> whiteListedSpecialCards)
        {
            _gameplayManager.StartGame(gameType, whiteListedSpecialCards);
        }

        private void Prompt(UnityEngine.Localization.LocalizedString promptQuestion, List<UnityEngine.Localization.LocalizedString> prompts, List<string> targetGuids)
        {
            _dialoguePrompt.SetupPrompt(promptQuestion, prompts, targetGuids);
            _dialoguePrompt.ToggleVisibility(true);
        }

        private void PlayTimeline(PlayableAsset timeline)
        {
            _director.playableAsset = timeline;
            _director.Play();
        }

        /// <summary>
        /// Lines are queued in order; an empty localized entry queues a placeholder, so the
        /// subtitle count still matches the list.
        /// </summary>
        private void SetSubtitles(Speaker speaker, List<UnityEngine.Localization.LocalizedString> lines)
        {
            _subtitles.SetSpeaker(speaker);

            for (int i = 0; i < lines.Count; i++)
            {
                if (!lines[i].IsEmpty)
                {
                    _subtitles.AddSubtitles(lines[i].GetLocalizedString());
                }
                else
                {
                    _subtitles.AddSubtitles("<LINE EMPTY>");
                }
            }
        }

        /// <summary>
        /// Scans for the first StartPoint whose GamesPlayed equals index; returns false and plays
        /// nothing when none matches.
        /// </summary>
        public bool PlayStartSequence(int index)
        {
            Sequence sequence = null;
            for (int i = 0; i < Sequences.Count; i++)
            {
                if(Sequences[i].SequenceType == SequenceType.StartPoint)
                {
                    if(Sequences[i].GamesPlayed == index)
                    {
                        sequence = Sequences[i];
                        break;
                    }
                }
            }

            if (sequence != null)
            {
                PlaySequence(sequence);
                return true;
            }
            else
            {
                Debug.LogError("No valid starting sequence was found!");
                return false;
            }
        }

        /// <summary>
        /// Alternative to the PromptAnswered event: stores the answer and clears the flag but
        /// leaves the prompt shown.
        /// </summary>
        public void AnswerPrompt(int selectedPrompt)
        {
            _selectedPrompt = selectedPrompt;
            _promptInProgress = false;
        }

        public void SetAnimator(Animator animator)
        {
            _animator = animator;
        }

        /// <summary>
        /// Despite the name, the value becomes the normalized cross-fade duration.
        /// </summary>
        public void SetCrossFadeSpeed(float speed)
        {
            _crossFadeDuration = speed;
        }

        /// <summary>
        /// Requires SetAnimator to have been called first.
        /// </summary>
        public void CrossFadeToAnimation(string animation)
        {
            _animator.CrossFade(animation, _crossFadeDuration);
        }

        public void SetCameraMovementSpeed(float speed)
        {
            _cameraMovementSpeed = speed;
        }

        public void SetCameraRotationSpeed(float speed)
        {
            _cameraRotationSpeed = speed;
        }

        /// <summary>
        /// The two untouched axes keep their Euler angles: those of the stored target while a turn
        /// runs, else those of the camera.
        /// </summary>
        public void SetCameraRotationX(float xRotation)
        {
            // eulerAngles gives each axis in degrees from 0 to 360; only the chosen axis is
            // overwritten before converting back.
            Vector3 targetRotation = (_cameraRotationChanges ? _cameraTargetRotation : _cameraTransform.rotation).eulerAngles;
            targetRotation.x = xRotation;
            _cameraTargetRotation = Quaternion.Euler(targetRotation);
            _cameraRotationChanges = true;
            _cameraRotationProgress = 0.0f;
            // The turn restarts from the camera's current rotation, so a call made mid-turn
            // continues from where the camera is instead of jumping.
            _cameraOldRotation = _cameraTransform.rotation;
        }

        public void SetCameraRotationY(float yRotation)
        {
            Vector3 targetRotation = (_cameraRotationChanges ? _cameraTargetRotation : _cameraTransform.rotation).eulerAngles;
            targetRotation.y = yRotation;
            _cameraTargetRotation = Quaternion.Euler(targetRotation);
            _cameraRotationChanges = true;
            _cameraRotationProgress = 0.0f;
            _cameraOldRotation = _cameraTransform.rotation;
        }

        public void SetCameraRotationZ(float zRotation)
        {
            Vector3 targetRotation = (_cameraRotationChanges ? _cameraTargetRotation : _cameraTransform.rotation).eulerAngles;
            targetRotation.z = zRotation;
            _cameraTargetRotation = Quaternion.Euler(targetRotation);
            _cameraRotationChanges = true;
            _cameraRotationProgress = 0.0f;
            _cameraOldRotation = _cameraTransform.rotation;
        }

        /// <summary>
        /// Each axis setter changes one axis of the stored target (of the camera's position when no
        /// move runs) and restarts the eased move from the camera's current position.
        /// </summary>
        public void SetCameraPositionX(float xPosition)
        {
            // Calls chain: SetCameraPositionX(2) then SetCameraPositionY(5) in one frame aim at
            // (2, 5, z), with z taken from the camera's position when no move was running.
            Vector3 targetPosition = _cameraPositionChanges ? _cameraTargetPosition : _cameraTransform.position;
            targetPosition.x = xPosition;
            _cameraTargetPosition = targetPosition;
            _cameraPositionChanges = true;
            _cameraPositionProgress = 0.0f;
            _cameraOldPosition = _cameraTransform.position;
        }

        public void SetCameraPositionY(float yPosition)
        {
            Vector3 targetPosition = _cameraPositionChanges ? _cameraTargetPosition : _cameraTransform.position;
            targetPosition.y = yPosition;
            _cameraTargetPosition = targetPosition;
            _cameraPositionChanges = true;
            _cameraPositionProgress = 0.0f;
            _cameraOldPosition = _cameraTransform.position;
        }

        public void SetCameraPositionZ(float zPosition)
        {
            Vector3 targetPosition = _cameraPositionChanges ? _cameraTargetPosition : _cameraTransform.position;
            targetPosition.z = zPosition;
            _cameraTargetPosition = targetPosition;
            _cameraPositionChanges = true;
            _cameraPositionProgress = 0.0f;
            _cameraOldPosition = _cameraTransform.position;
        }

        public void StartWakingEffect()
        {
            // The camera-effect methods forward to GameManager.CameraEffects; EndWakingEffect
            // passes the speed last set by SetWakingSpeed.
            GameManager.CameraEffects.WakingEffectStart();
        }

        public void SetWakingSpeed(float speed)
        {
            _wakingUpSpeed = speed;
        }

        public void EndWakingEffect()
        {
            GameManager.CameraEffects.WakingEffectEnd(_wakingUpSpeed);
        }

        public void StartFadeToBlack()
        {
            GameManager.CameraEffects.SceneTransitionFade(true);
        }

        public void EndFadeToBlack()
        {
            GameManager.CameraEffects.SceneTransitionFade(false);
        }

        public void ChangeMusic(int music)
        {
            // The int is cast to EGameMusic, and the crossfade runs as a coroutine on the audio
            // manager, so this returns at once.
            GameManager.AudioManager.StartCoroutine(GameManager.AudioManager.CrossfadeMusic((EGameMusic)music));
        }

        public void ChangeSpatialMusic(int music, Vector3 vPos)
        {
            GameManager.AudioManager.StartCoroutine(GameManager.AudioManager.CrossfadeMusic((EGameMusic)music, vPos));
        }

        public void StopMusic()
        {
            GameManager.AudioManager.StartCoroutine(GameManager.AudioManager.FadeOutMusic());
        }
    }
}
