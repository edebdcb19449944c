/*
 * Makes one prompt option clickable and gives it a glowing background. The button becomes active
 * when its DialoguePrompt raises PromptAppeared. It turns inactive again, with its entered flag
 * cleared, on PromptAnswered, and it is subscribed to both only while enabled. Input counts only
 * in the Prompt game state: hover or click start marks the button entered and raises the glow
 * target, and a release on an entered, active button reports its id to the prompt. Update eases
 * the shown glow toward the target each frame and writes it into the renderer's property block.
 */
using TMPro;
using UnityEngine;

namespace CwtD
{
    public class DialoguePromptButton : MonoBehaviour, IInteractable
    {
        #region Variables

        /// <summary>
        /// Passed to DialoguePrompt.PressedButton and stored there as PromptAnswer.
        /// </summary>
        [SerializeField]
        private int _id;

        [SerializeField]
        private DialoguePrompt _dialoguePrompt;

        [SerializeField]
        private Renderer _buttonBackgroundRenderer;
        /// <summary>
        /// One block carries both the glow and the color values. It is seeded from the renderer in
        /// Awake, so values already on the renderer survive each write-back.
        /// </summary>
        private MaterialPropertyBlock _backgroundMaterialPropertyBlock;

        /// <summary>
        /// Enabled or disabled by DialoguePrompt.SetupPrompt according to whether the option is
        /// available.
        /// </summary>
        public Collider Collider;
        public TextMeshPro Text;

        /// <summary>
        /// Level the glow eases toward: 1 at rest, 1.2 on hover and 1.5 while pressed.
        /// </summary>
        public float ButtonGlowTargetIntensity = 1f;
        private float _buttonGlowIntensity = 1f;

        private bool _buttonIsActive; // Is the button accessible (i.e. currently being shown).
        private bool _buttonEntered; // Has this button been entered during this game state.

        public Vector3 Point { get; set; }

        #endregion

        // Unity Methods

        #region Unity Methods

        private void Awake()
        {
            // Must exist before Update or SetBackgroundColor write into it; Awake runs before
            // both.
            _backgroundMaterialPropertyBlock = new MaterialPropertyBlock();
            _buttonBackgroundRenderer.GetPropertyBlock(_backgroundMaterialPropertyBlock);
        }

        private void OnEnable()
        {
            // Removed again in OnDisable, so the prompt's events never call into a disabled
            // button.
            _dialoguePrompt.PromptAnswered += OnDisappear;
            _dialoguePrompt.PromptAppeared += OnAppear;
        }
        private void OnDisable()
        {
            _dialoguePrompt.PromptAnswered -= OnDisappear;
            _dialoguePrompt.PromptAppeared -= OnAppear;
        }

        private void OnAppear()
        {
            _buttonIsActive = true;
        }

        private void OnDisappear()
        {
            _buttonIsActive = false;
            // Clearing the entered flag means that after the next appearance a hover or click
            // start is needed again before a release counts.
            _buttonEntered = false;
        }

        #endregion

        // Interface Methods

        #region Interface Methods

        public void OnClickRelease()
        {
            // A release counts only if an earlier hover or click start set _buttonEntered while
            // active. OnHoverExit does not clear that flag.
            if (GameManager.InGameState != InGameState.Prompt || !_buttonIsActive || !_buttonEntered)
                return;

            _dialoguePrompt.PressedButton(_id);
            // Returns the glow from the 1.5 press level to rest.
            ButtonGlowTargetIntensity = 1.0f;
        }
        public void OnClickStart()
        {
            if (GameManager.InGameState != InGameState.Prompt || !_buttonIsActive)
                return;

            _buttonEntered = true;
            ButtonGlowTargetIntensity = 1.5f;
        }
        public void OnHoverEnter()
        {
            if (GameManager.InGameState != InGameState.Prompt || !_buttonIsActive)
                return;

            // Hovering alone also marks the button entered, so a later release can answer without
            // a fresh click start on it.
            _buttonEntered = true;
            ButtonGlowTargetIntensity = 1.2f;
        }
        public void OnHoverExit()
        {
            if (GameManager.InGameState != InGameState.Prompt || !_buttonIsActive)
                return;

            // Only the glow is reset; _buttonEntered stays set.
            ButtonGlowTargetIntensity = 1f;
        }

        #endregion

        // Public Methods

        #region Public Methods

        public void SetBackgroundColor(Color color)
        {
            // Writing through the property block changes only this renderer's values; the shared
            // material is left as it is.
            _backgroundMaterialPropertyBlock.SetFloat("_ColorLerp", 1f);
            _backgroundMaterialPropertyBlock.SetColor("_PerRenderColor", color);
            _buttonBackgroundRenderer.SetPropertyBlock(_backgroundMaterialPropertyBlock);
        }

        #endregion

        // Private Methods

        #region Private Methods

        private void Update()
        {
            // MoveTowards at 5 units per second never overshoots: going from 1 to 1.5 takes 0.1 s.
            _buttonGlowIntensity = Mathf.MoveTowards(_buttonGlowIntensity, ButtonGlowTargetIntensity, Time.deltaTime * 5f);
            _backgroundMaterialPropertyBlock.SetFloat("_GlowIntensity", _buttonGlowIntensity);
            _buttonBackgroundRenderer.SetPropertyBlock(_backgroundMaterialPropertyBlock);
        }

        #endregion
    }
}
