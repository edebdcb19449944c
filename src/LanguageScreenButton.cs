/*
 * Language button that glows by interaction state and, on release, passes its locale index to the
 * language screen. The glow target is 0 when idle, 1 on hover, 1.5 while pressed and 1 after
 * release. Update eases the shader's _GlowIntensity toward that target at 5 units per second
 * through a property block.
 */
using CwtD;
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class LanguageScreenButton : MonoBehaviour, IInteractable
    {
        [SerializeField] private Renderer _glowRenderer;
        [SerializeField] private LanguageScreen _languageScreen;
        /// <summary>
        /// Index into the available locales list, passed on release; it must lie within that list's
        /// range.
        /// </summary>
        [SerializeField] private int _id;

        private MaterialPropertyBlock _materialPropertyBlock;
        private float _buttonGlowIntensity;
        private float _buttonGlowTargetIntensity;

        public Vector3 Point { get; set; }

        private void OnEnable()
        {
            _buttonGlowTargetIntensity = 0;
        }

        private void Awake()
        {
            _materialPropertyBlock = new MaterialPropertyBlock();
            _glowRenderer.GetPropertyBlock(_materialPropertyBlock);
        }

        public void OnClickRelease()
        {
            _buttonGlowTargetIntensity = 1;
            _languageScreen.ButtonPressed(_id);
        }

        public void OnClickStart()
        {
            _buttonGlowTargetIntensity = 1.5f;
        }

        public void OnHoverEnter()
        {
            _buttonGlowTargetIntensity = 1;
        }

        public void OnHoverExit()
        {
            _buttonGlowTargetIntensity = 0;
        }

        void Update()
        {
            _buttonGlowIntensity = Mathf.MoveTowards(_buttonGlowIntensity, _buttonGlowTargetIntensity, Time.deltaTime * 5);
            _materialPropertyBlock.SetFloat("_GlowIntensity", _buttonGlowIntensity);
            _glowRenderer.SetPropertyBlock(_materialPropertyBlock);
        }
    }
}
