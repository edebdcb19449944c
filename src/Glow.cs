/*
 * Eases a renderer's _GlowIntensity shader value toward a target set through SetGlowIntensity,
 * writing it through a property block each frame; enabling the object resets the target to the
 * default.
 */
using UnityEngine;

namespace CwtD
{
    public class Glow : MonoBehaviour
    {
        [SerializeField] private Renderer _glowRenderer;
        [SerializeField] private float _defaultGlowIntensity;

        private MaterialPropertyBlock _materialPropertyBlock;
        private float _buttonGlowIntensity;
        private float _buttonGlowTargetIntensity;

        private void OnEnable()
        {
            _buttonGlowTargetIntensity = _defaultGlowIntensity;
        }

        /// <summary>
        /// Starting from the renderer's current block keeps any other values already set on it.
        /// </summary>
        private void Awake()
        {
            _materialPropertyBlock = new MaterialPropertyBlock();
            _glowRenderer.GetPropertyBlock(_materialPropertyBlock);
        }

        public void SetGlowIntensity(float intensity)
        {
            _buttonGlowTargetIntensity = intensity;
        }

        private void Update()
        {
            // MoveTowards changes the value by at most 5 per second, so 0 to 1 takes 0.2 seconds;
            // the current value is not reset on enable, so it eases back rather than jumping.
            _buttonGlowIntensity = Mathf.MoveTowards(_buttonGlowIntensity, _buttonGlowTargetIntensity, Time.deltaTime * 5);
            _materialPropertyBlock.SetFloat("_GlowIntensity", _buttonGlowIntensity);
            _glowRenderer.SetPropertyBlock(_materialPropertyBlock);
        }
    }
}
