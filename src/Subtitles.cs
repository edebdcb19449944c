/*
 * Queues subtitle lines and types each one out with the same grow-in glyph effect as card
 * descriptions, playing a voice sound every third character for the devil. AddSubtitles starts a
 * run when the queue was empty by inserting a blank head entry and calling BeginNextLine, which
 * drops the head and shows the next line. Update advances a fractional progress. A left click, or
 * the staying time after a finished line when input is off, first speeds the line up and later
 * moves to the next line. InputSubtitlesStarted and InputSubtitlesEnded mark the start and end of
 * a run.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CwtD
{
    public class Subtitles : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Characters per second normally; the skip speed applies after a click during typing.
        /// </summary>
        [SerializeField] private float _textDefaultSpeed = 30;
        [SerializeField] private float _textSkipSpeed = 150;

        /// <summary>
        /// Seconds a finished line stays before advancing when no input is required.
        /// </summary>
        [SerializeField] private float _stayingTime = 2f;
        /// <summary>
        /// Cooldown between accepted clicks, set to 0.1 s after each one.
        /// </summary>
        private float _inputDelay;
        private float _textProgress;
        private float _textSpeedMultiplier;
        /// <summary>
        /// Time since the line finished; it is reset only when an advance fires.
        /// </summary>
        private float _stayingDuration;

        [SerializeField] private TextMeshPro _text;
        [SerializeField] private Animator _subtitleIndicatorAnimator;

        private bool _progressionRequiresInput = true;

        public Action InputSubtitlesStarted;
        public Action InputSubtitlesEnded;

        /// <summary>
        /// The head entry is the line on screen; BeginNextLine removes it before showing the next
        /// one.
        /// </summary>
        private List<string> _subtitles;

        private bool _subtitlesInProgress;
        private bool _subtitleLineEnded;

        private TMP_MeshInfo[] _cachedMeshInfo;

        private Speaker _speaker;

        /// <summary>
        /// Next character index due a voice check; DeterminePitch also reads the character at this
        /// index.
        /// </summary>
        private int _currentCharacterIndex;

        #endregion

        // Unity Methods

        #region Unity Methods

        private void Awake()
        {
            // Caches an initial layout so the vertex helper has a reference before any line is
            // shown.
            _textSpeedMultiplier = _textDefaultSpeed;
            _subtitles = new List<string>();
            _text.ForceMeshUpdate();
            _cachedMeshInfo = _text.textInfo.CopyMeshInfoVertexData();
        }

        #endregion

        // Public Methods

        #region Public Methods

        public void SetSpeaker(Speaker speaker)
        {
            _speaker = speaker;
        }

        public void SetRequiresInput(bool toggle)
        {
            // Turning input off during a run raises InputSubtitlesEnded at once while lines keep
            // advancing automatically, and it is raised again when the queue empties. Turning
            // input on raises nothing.
            if (_subtitlesInProgress && !toggle)
            {
                InputSubtitlesEnded?.Invoke();
            }

            _progressionRequiresInput = toggle;
        }

        public void AddSubtitles(string newSubtitle)
        {
            _subtitles.Add(newSubtitle);
            // A count of 1 means the queue was empty. The blank inserted at 0 is removed at once
            // by BeginNextLine: ["line"] becomes ["", "line"] and then ["line"]. A line added
            // while others are queued simply waits.
            if (_subtitles.Count == 1)
            {
                _subtitles.Insert(0, "");

                InputSubtitlesStarted?.Invoke();
                _subtitlesInProgress = true;
                BeginNextLine();
            }
        }

        #endregion

        // Private Methods

        #region Private Methods

        private void Clicked()
        {
            // An advance needs progress at least one whole character past the end. For a
            // 10-character line, progress 10.5 still only sets skip speed, while 11 moves on.
            if ((int)_textProgress > _text.text.Length)
            {
                BeginNextLine();
                return;
            }

            _textSpeedMultiplier = _textSkipSpeed;
        }

        private void BeginNextLine()
        {
            _subtitleLineEnded = false;
            _subtitleIndicatorAnimator.Play("NoIndicator");

            _textSpeedMultiplier = _textDefaultSpeed;
            _textProgress = 0f;
            _currentCharacterIndex = 0;

            // Removes the line that was on screen. When nothing remains, the run ends with the
            // last line left on screen at full size.
            _subtitles.RemoveAt(0);

            if (_subtitles.Count == 0)
            {
                _subtitlesInProgress = false;
                InputSubtitlesEnded?.Invoke();
                return;
            }

            _text.text = _subtitles[0];
            _text.ForceMeshUpdate();
            // Recached after the new layout so glyph growth is measured against this line's
            // vertices.
            _cachedMeshInfo = _text.textInfo.CopyMeshInfoVertexData();

            // All glyphs of the new line start collapsed.
            for (int i = 0; i < _text.text.Length; i++)
            {
                AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 0f);
            }
        }

        private void Update()
        {
            if (!_subtitlesInProgress)
                return;

            // Staying time accumulates only after the line is fully revealed.
            if (_textProgress > _text.text.Length)
            {
                _stayingDuration += Time.deltaTime;
            }

            _textProgress += Time.deltaTime * _textSpeedMultiplier;
            _inputDelay -= Time.deltaTime;

            // In input mode, a left click counts once the 0.1 s cooldown has passed. In auto mode,
            // the trigger is the finished line staying longer than _stayingTime. Both go through
            // Clicked.
            if ((_inputDelay < 0f && Input.GetMouseButtonDown(0) && _progressionRequiresInput) 
                || (!_progressionRequiresInput && _stayingDuration > _stayingTime))
            {
                _stayingDuration = 0;
                _inputDelay = 0.1f;
                Clicked();
            }

            if (_textProgress < _text.text.Length)
            {
                // At most one character is checked per frame, and none at skip speed. A
                // 10-character line checks indices 0 to 8 and plays sounds at 0, 3 and 6.
                if ((int)_textProgress > _currentCharacterIndex && _textSpeedMultiplier != _textSkipSpeed)
                {
                    if (_currentCharacterIndex % 3 == 0)
                    {
                        PlaySpeakerAudio(_speaker);
                    }
                    _currentCharacterIndex++;
                }

                // Same reveal as the card description: hidden past progress, growing at the
                // current index, full size before it.
                for (int i = _text.text.Length - 1; i > _textProgress; i--)
                {
                    AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 0f);
                }
                AtIndexMoveAndScaleCharacter(characterIndex: (int)_textProgress, positionOffset: 0.002f * Mathf.Sin(_textProgress % 1f * 18f) * Vector2.up, size: _textProgress % 1f);
                for (int i = 0; i < _textProgress - 1f; i++)
                {
                    AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 1f);
                }
            }
            else if (_textProgress > _text.text.Length)
            {
                if (!_subtitleLineEnded)
                {
                    _subtitleLineEnded = true;
                    // The indicator pops up once per line; BeginNextLine switches it back to
                    // NoIndicator.
                    _subtitleIndicatorAnimator.Play("IndicatorPopUp");
                }

                for (int i = 0; i < _text.text.Length; i++)
                {
                    AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 1f);
                }
            }
        }

        /// <summary>
        /// Rebuilds the four corners from the cached layout, so repeated calls with the same
        /// arguments give the same result.
        /// </summary>
        private void AtIndexMoveAndScaleCharacter(int characterIndex, Vector3 positionOffset, float size)
        {
            if (!_text.textInfo.characterInfo[characterIndex].isVisible)
                return;
            var meshIndex = _text.textInfo.characterInfo[characterIndex].materialReferenceIndex;
            var vertexIndex = _text.textInfo.characterInfo[characterIndex].vertexIndex;

            var initialVerts = _cachedMeshInfo[meshIndex].vertices;
            var newVerts = _text.textInfo.meshInfo[meshIndex].vertices;

            Vector3 offset = (initialVerts[vertexIndex] + initialVerts[vertexIndex + 2]) / 2f + positionOffset;

            newVerts[vertexIndex] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex] + positionOffset, size);
            newVerts[vertexIndex + 1] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 1] + positionOffset, size);
            newVerts[vertexIndex + 2] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 2] + positionOffset, size);
            newVerts[vertexIndex + 3] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 3] + positionOffset, size);

            // Set the geometry
            _text.textInfo.meshInfo[meshIndex].mesh.vertices = _text.textInfo.meshInfo[meshIndex].vertices;
            _text.UpdateGeometry(mesh: _text.textInfo.meshInfo[meshIndex].mesh, index: meshIndex);
        }

        private void PlaySpeakerAudio(Speaker speaker)
        {
            // Each of the two devil voice clips has even odds; other speakers make no sound.
            EGameSFX chosenSound = UnityEngine.Random.Range(0f, 1f) > 0.5f ? EGameSFX._DEVIL_SPEAK : EGameSFX._DEVIL_SPEAK_2;
            switch (speaker)
            {
                case Speaker.Devil:
                    GameManager.AudioManager.PlayAudio(iSFX: chosenSound, pitch: DeterminePitch());
                    break;
                default:
                    break;
            }
        }

        private float DeterminePitch()
        {
            // Pitch comes from the character code, so a letter always sounds the same. 'A' (65)
            // gives PingPong 0.65 and pitch 1.03, and 'z' (122) folds back to 0.78 and pitch about
            // 1.056.
            char charAt = _text.text[_currentCharacterIndex];
            return Mathf.LerpUnclamped(0.9f, 1.1f, Mathf.PingPong(charAt * 0.01f, 1f));
        }

        #endregion
    }
}
