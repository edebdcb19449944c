/*
 * Shows a question with between one and eight answer buttons and reports which one was pressed.
 * SetupPrompt hides every button group, writes the question, then enables the single group whose
 * size matches the number of option texts. It fills each button's text and colors in that group,
 * graying and disabling options whose guid is an empty string. ToggleVisibility scales the prompt
 * in or out over about a third of a second and then raises PromptAppeared, which the buttons use
 * to become active. A button calls PressedButton with its id, which stores PromptAnswer and then
 * raises PromptAnswered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD
{
    /// <summary>
    /// One group object and one button list exist per possible option count, so SetupPrompt picks
    /// them by count instead of building buttons.
    /// </summary>
    public class DialoguePrompt : MonoBehaviour
    {
        #region Variables

        //Group ones and buttons by number of buttons belonging to them
        [SerializeField]
        private GameObject _buttonGroup1;
        [SerializeField]
        private GameObject _buttonGroup2;
        [SerializeField]
        private GameObject _buttonGroup3;
        [SerializeField]
        private GameObject _buttonGroup4;
        [SerializeField]
        private GameObject _buttonGroup5;
        [SerializeField]
        private GameObject _buttonGroup6;
        [SerializeField]
        private GameObject _buttonGroup7;
        [SerializeField]
        private GameObject _buttonGroup8;

        /// <summary>
        /// Each _buttonsN list is walked in full and indexed into promptTexts and guids by the same
        /// position. A list longer than N therefore reads past the option texts, and a shorter one
        /// leaves options unfilled.
        /// </summary>
        [SerializeField]
        private List<DialoguePromptButton> _buttons1;
        [SerializeField]
        private List<DialoguePromptButton> _buttons2;
        [SerializeField]
        private List<DialoguePromptButton> _buttons3;
        [SerializeField]
        private List<DialoguePromptButton> _buttons4;
        [SerializeField]
        private List<DialoguePromptButton> _buttons5;
        [SerializeField]
        private List<DialoguePromptButton> _buttons6;
        [SerializeField]
        private List<DialoguePromptButton> _buttons7;
        [SerializeField]
        private List<DialoguePromptButton> _buttons8;

        [SerializeField]
        private TextMeshPro _questionText;

        /// <summary>
        /// Raised by PressedButton after PromptAnswer is set, so handlers already see the new
        /// answer.
        /// </summary>
        public Action PromptAnswered;
        /// <summary>
        /// Raised at the end of every visibility animation, both when showing and when hiding.
        /// </summary>
        public Action PromptAppeared;

        /// <summary>
        /// Id of the last pressed button; it keeps its old value until the next press.
        /// </summary>
        public int PromptAnswer;

        #endregion

        // Public Methods

        #region Public Methods

        public void ToggleVisibility(bool toggle)
        {
            // Each call starts its own coroutine without stopping a running one.
            StartCoroutine(IEToggleVisibility(toggle));
        }

        #endregion

        // Private Methods

        #region Private Methods

        private IEnumerator IEToggleVisibility(bool toggle)
        {
            float targetScale = toggle ? 1f : 0f;
            // Starting from the current x scale lets a reversal mid-animation continue from where
            // the prompt is.
            float startScale = transform.localScale.x;

            float progress = 0f;
            while (progress < 1f)
            {
                // progress rises by 3 per second, so the animation lasts about a third of a
                // second.
                progress += Time.deltaTime * 3f;
                // sin((p - 0.5)π)/2 + 0.5 is an ease-in-out curve: p = 0 gives 0, p = 0.5 gives
                // 0.5 and p = 1 gives 1. The same factor is applied to all three axes.
                transform.localScale = (Vector3.one * (Mathf.Lerp(startScale, targetScale, (Mathf.Sin((progress - 0.5f) * Mathf.PI) / 2f) + 0.5f)));
                yield return new WaitForEndOfFrame();
            }

            // The last step can push progress past 1, where the curve dips again (p = 1.1 gives
            // about 0.975), so the scale is snapped to the exact target.
            transform.localScale = Vector3.one * targetScale;

            PromptAppeared?.Invoke();
        }

        /// <summary>
        /// When guids is given, it needs at least as many entries as the chosen button group. An
        /// empty string there marks that option as unavailable.
        /// </summary>
        public void SetupPrompt(LocalizedString promptQuestion, List<LocalizedString> promptTexts, List<string> guids = null)
        {
            // Hiding every group first leaves only the group for this option count active.
            ClosePrompt();

            // Ugly but works
            if (!promptQuestion.IsEmpty)
            {
                _questionText.text = promptQuestion.GetLocalizedString();
            }
            else
            {
                _questionText.text = "<PROMPT QUESTION EMPTY>";
            }

            List<DialoguePromptButton> targetGroup;
            // The option count picks the group; for example, 3 texts activate _buttonGroup3 and
            // fill _buttons3. Zero or more than eight logs an error and returns with all groups
            // hidden but the question text already replaced.
            switch (promptTexts.Count)
            {
                case 1:
                    _buttonGroup1.SetActive(true);
                    targetGroup = _buttons1;
                    break;
                case 2:
                    _buttonGroup2.SetActive(true);
                    targetGroup = _buttons2;
                    break;
                case 3:
                    _buttonGroup3.SetActive(true);
                    targetGroup = _buttons3;
                    break;
                case 4:
                    _buttonGroup4.SetActive(true);
                    targetGroup = _buttons4;
                    break;
                case 5:
                    _buttonGroup5.SetActive(true);
                    targetGroup = _buttons5;
                    break;
                case 6:
                    _buttonGroup6.SetActive(true);
                    targetGroup = _buttons6;
                    break;
                case 7:
                    _buttonGroup7.SetActive(true);
                    targetGroup = _buttons7;
                    break;
                case 8:
                    _buttonGroup8.SetActive(true);
                    targetGroup = _buttons8;
                    break;
                default:
                    Debug.LogError("Kysy Pekalta lisää nappeja tähän, kun nyt ei ollut tarpeeksi");
                    return;
            }

            for (int i = 0; i < targetGroup.Count; i++)
            {
                if (guids != null)
                {
                    // An unavailable option loses its collider, so it cannot be hovered or
                    // clicked.
                    targetGroup[i].Collider.enabled = guids[i] != "";
                }
                
                // Ugly but works
                if (!promptTexts[i].IsEmpty)
                {
                    targetGroup[i].Text.text = promptTexts[i].GetLocalizedString();
                }
                else
                {
                    // The placeholder carries the position, so the third button reads <OPTION 2
                    // TEXT EMPTY>.
                    targetGroup[i].Text.text = $"<OPTION {i} TEXT EMPTY>";
                }

                if (guids != null)
                {
                    targetGroup[i].Text.color = guids[i] != "" ? Color.white : Color.gray;
                    targetGroup[i].SetBackgroundColor(guids[i] != "" ? Color.white : Color.gray);
                }
                else
                {
                    // Without guids every option is drawn as available, and colliders keep
                    // whatever state they had before.
                    targetGroup[i].Text.color = Color.white;
                    targetGroup[i].SetBackgroundColor(Color.white);
                }

                // Resets the glow target so a hover or press level left from an earlier prompt
                // does not carry over.
                targetGroup[i].ButtonGlowTargetIntensity = 1f;
            }
        }

        /// <summary>
        /// Only hides the groups; it neither changes the scale nor raises any event.
        /// </summary>
        private void ClosePrompt()
        {
            _buttonGroup1.SetActive(false);
            _buttonGroup2.SetActive(false);
            _buttonGroup3.SetActive(false);
            _buttonGroup4.SetActive(false);
            _buttonGroup5.SetActive(false);
            _buttonGroup6.SetActive(false);
            _buttonGroup7.SetActive(false);
            _buttonGroup8.SetActive(false);
        }

        /// <summary>
        /// Storing the answer before invoking the event lets listeners read PromptAnswer inside
        /// their handler.
        /// </summary>
        public void PressedButton(int index)
        {
            PromptAnswer = index;
            PromptAnswered?.Invoke();
        }

        #endregion
    }
}
