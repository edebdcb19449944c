/*
 * Animates a renderer's glow through a MaterialPropertyBlock. Colour and intensity can be set at
 * once or queued, and queued targets fade in one after another, each over half a second with sine
 * easing. Each enabled glow registers with the scene's GlowManager, which writes
 * ProximityIntensity, and Update pushes that value to the shader every frame. The property block
 * is created lazily by the first setter call, which Awake triggers through the instant setters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class CardGlow : MonoBehaviour
    {
        [SerializeField] private Color _defaultColor = Color.white;
        [SerializeField] private float _defaultIntensity = 1;
        [SerializeField] private Renderer _renderer;

        public float ProximityIntensity = 1;

        /// <summary>
        /// Last settled values: the start point of the running fade and what the Color and
        /// Intensity getters report, not the mid-fade value.
        /// </summary>
        private Color _oldColor;
        private float _oldIntensity;
        private MaterialPropertyBlock _mpb;

        /// <summary>
        /// Remaining fade time, counted from 1 down to 0 at twice the frame time; 0 means idle.
        /// </summary>
        private float _colorDuration = 0;
        private float _intensityDuration = 0;
        /// <summary>
        /// Pending targets; index 0 is the one being faded to and is removed when its fade ends.
        /// </summary>
        private List<Color> _newColor;
        private List<float> _newIntensity;

        public Color Color { get { return _oldColor; } }
        public float Intensity { get { return _oldIntensity; } }

        private void Awake()
        {
            // Skipped when a setter has already run, so values set before Awake are not
            // overwritten by the defaults.
            if (_mpb == null)
            {
                SetColorInstant(_defaultColor);
                SetIntensityInstant(_defaultIntensity);
            }
        }

        private void OnEnable()
        {
            // Requires an active object named GlowManager carrying that component in the scene.
            GameObject.Find("GlowManager").GetComponent<GlowManager>().AddGlow(this);
        }
        private void OnDisable()
        {
            GameObject.Find("GlowManager").GetComponent<GlowManager>().RemoveGlow(this);
        }

        private void Initialize()
        {
            _oldColor = _defaultColor;
            _oldIntensity = _defaultIntensity;

            _newColor = new List<Color>();
            _newIntensity = new List<float>();

            _mpb = new MaterialPropertyBlock();
            // Starts from the renderer's current overrides so its other block properties are kept.
            _renderer.GetPropertyBlock(_mpb);
        }

        public void SetColor(Color color)
        {
            if (_mpb == null) { Initialize(); }
            _newColor.Add(color);
        }
        /// <summary>
        /// Leaves the queue alone; a fade in progress continues from this colour as its new start.
        /// </summary>
        public void SetColorInstant(Color color)
        {
            if (_mpb == null) { Initialize(); }
            SetColorProperty(color);
            _oldColor = color;
        }
        public void SetIntensity(float intensity)
        {
            if (_mpb == null) { Initialize(); }
            _newIntensity.Add(intensity);
        }
        public void SetIntensityInstant(float intensity)
        {
            if (_mpb == null) { Initialize(); }
            SetIntensityProperty(intensity);
            _oldIntensity = intensity;
        }

        private void SetColorProperty(Color value)
        {
            _mpb.SetColor("_Color", value);
            _renderer.SetPropertyBlock(_mpb);
        }

        private void SetIntensityProperty(float value)
        {
            _mpb.SetFloat("_GlowIntensity", value);
            _renderer.SetPropertyBlock(_mpb);
        }

        private void Update()
        {
            //color change
            if (_colorDuration > 0)
            {
                // Eases from 0 to 1 as the duration falls: duration 1 gives 0, 0.5 gives 0.5 and 0
                // gives 1.
                float interpolater = 1 - ((Mathf.Sin((_colorDuration - .5f) * Mathf.PI) / 2) + .5f);

                SetColorProperty(Color.Lerp(_oldColor, _newColor[0], interpolater));

                _colorDuration -= Time.deltaTime * 2;

                if (_colorDuration <= 0)
                {
                    _oldColor = _newColor[0];
                    SetColorProperty(_newColor[0]);
                    _newColor.RemoveAt(0);
                }
            }
            else if (_colorDuration <= 0 && _newColor.Count > 0)
            {
                // The next queued target begins fading on the following frame.
                _colorDuration = 1;
            }

            //intensity change
            if (_intensityDuration > 0)
            {
                float interpolater = 1 - ((Mathf.Sin((_intensityDuration - .5f) * Mathf.PI) / 2) + .5f);

                SetIntensityProperty(Mathf.Lerp(_oldIntensity, _newIntensity[0], interpolater));

                _intensityDuration -= Time.deltaTime * 2;

                if (_intensityDuration <= 0)
                {
                    _oldIntensity = _newIntensity[0];
                    SetIntensityProperty(_newIntensity[0]);
                    _newIntensity.RemoveAt(0);
                }
            }
            else if (_intensityDuration <= 0 && _newIntensity.Count > 0)
            {
                _intensityDuration = 1;
            }

            // Sent every frame so the value GlowManager writes each frame reaches the shader.
            _mpb.SetFloat("_ProximityGlowIntensity", ProximityIntensity);
            _renderer.SetPropertyBlock(_mpb);
        }
    }
}
