/*
 * Animates full-screen effects by writing float properties on two shader materials from
 * coroutines. The scene fade runs on the render-texture material. The waking, blood-drip and
 * distortion effects run on the grab-pass material. Update writes _Contrast every frame from two
 * shared fields, so coroutines change those fields instead of the material. WakingEffectEnd waits
 * on the flag that WakingEffectStart sets, so the two waking ramps run one after the other.
 * BloodDrip and DistortScreen keep a handle to their running coroutine and stop it before starting
 * a fresh one.
 */
using System.Collections;
using UnityEngine;

namespace CwtD
{
    public class CameraEffects : MonoBehaviour
    {
        [SerializeField] private Material _renderTextureMaterial;
        [SerializeField] private Material _grabPassMaterial;

        private float _ogContrast;
        private float _ogSaturation;
        
        /// <summary>
        /// Base contrast and the amplitude of the sine wobble that Update adds to it. The waking
        /// coroutines animate these two fields, not the material's _Contrast.
        /// </summary>
        private float _grabPassContrast = 1f;
        private float _grabPassContrastFluctuation;
        
        /// <summary>
        /// Set by WakingEffectStart and cleared when its brightness ramp ends. IEWakingEffectEnd
        /// waits on it, so both coroutines never write _Brightness in the same frame.
        /// </summary>
        private bool _wakingInProgress;

        /// <summary>
        /// Handles to the running coroutines. A repeated call stops the old one first, so two
        /// copies never write the same property each frame.
        /// </summary>
        private IEnumerator _bloodDrip;
        private IEnumerator _distortion;

        public bool SceneTransitionInProgress { get; private set; }


        private void Awake()
        {
            SceneTransitionInProgress = false;

            _ogContrast = _renderTextureMaterial.GetFloat("_Contrast");
            _ogSaturation = _renderTextureMaterial.GetFloat("_Saturation");
            
            // Puts the grab-pass properties back to a neutral look at startup, so no effect values
            // left on the material carry into the scene.
            _grabPassMaterial.SetFloat("_Saturation", 1f);
            _grabPassMaterial.SetFloat("_DarknessCircle", 0f);
            _grabPassMaterial.SetFloat("_Brightness", 1f);
            _grabPassMaterial.SetFloat("_Blur", 0f);
            _grabPassMaterial.SetFloat("_WeirdTransparency", 0f);
            _grabPassMaterial.SetFloat("_Distortion", 0f);
            _grabPassContrast = 1f;
            _grabPassContrastFluctuation = 0f;
        }

        private void Update()
        {
            // Example: in the waking state the contrast is 60 and the fluctuation is 5. _Contrast
            // then swings between 55 and 65, with one full swing every 2π seconds (about 6.3).
            _grabPassMaterial.SetFloat("_Contrast", _grabPassContrast + Mathf.Sin(Time.time) * _grabPassContrastFluctuation);
        }

        public void SceneTransitionFade(bool isFadeToBlackTransition)
        {
            StartCoroutine(IESceneTransitionFade(isFadeToBlackTransition));
        }
        /// <summary>
        /// Animates over about one second of unscaled time, so it still runs when timeScale is
        /// zero. SceneTransitionInProgress is set only after the fade ends: true after a fade to
        /// black, false after a fade back in.
        /// </summary>
        private IEnumerator IESceneTransitionFade(bool isFadeToBlackTransition)
        {
            float origin = isFadeToBlackTransition ? 1f : 0f;
            float target = isFadeToBlackTransition ? 0f : 1f;
            float progress = 0f;
            
            while (progress < 1f)
            {
                // The sine term eases progress so the fade starts and ends slowly. Progress 0 maps
                // to 0, 0.5 maps to 0.5 and 1 maps to 1. At 0.25 it gives sin(-0.25π)/2 + 0.5,
                // about 0.15.
                _renderTextureMaterial.SetFloat("_SceneTransitionProgress", Mathf.Lerp(origin, target, Mathf.Sin((progress - .5f) * Mathf.PI) / 2 + .5f));
                progress += Time.unscaledDeltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop exits once progress reaches 1 before writing that value, so the exact
            // target is set here.
            _renderTextureMaterial.SetFloat("_SceneTransitionProgress", target);
            SceneTransitionInProgress = isFadeToBlackTransition;
        }

        public void WakingEffectStart()
        {
            _wakingInProgress = true;

            _grabPassMaterial.SetFloat("_Saturation", .1f);
            _grabPassMaterial.SetFloat("_DarknessCircle", 10f);
            _grabPassMaterial.SetFloat("_Brightness", 0f);
            _grabPassMaterial.SetFloat("_Blur", 1f);
            
            // Contrast starts at 60 with a ±5 wobble. IEWakingEffectEnd later brings both back to
            // 1 and 0.
            _grabPassContrast = 60f;
            _grabPassContrastFluctuation = 5;
            StartCoroutine(IEWakingEffectStart());
        }
        private IEnumerator IEWakingEffectStart()
        {
            float progress = 0f;
            while (progress < 1f)
            {
                _grabPassMaterial.SetFloat("_Brightness", Mathf.Lerp(0f, .2f, progress));
                // Progress grows by 0.2 per second of scaled time, so the brightness ramp takes
                // about five seconds. Unlike the scene fade, it halts while timeScale is zero.
                progress += Time.deltaTime * .2f;
                yield return new WaitForEndOfFrame();
            }
            _grabPassMaterial.SetFloat("_Brightness", .2f);
            _wakingInProgress = false;
        }
        
        public void WakingEffectEnd(float speed)
        {
            StartCoroutine(IEWakingEffectEnd(speed));
        }
        private IEnumerator IEWakingEffectEnd(float speed)
        {
            yield return new WaitWhile(() => _wakingInProgress);
            float progressLinear = 0f;
            // Runs to 1.1 rather than 1. Mathf.Lerp clamps t, so the last stretch holds the end
            // values. At speed 1 the whole loop lasts 1.1 / 0.2 = 5.5 seconds.
            while (progressLinear < 1.1f)
            {
                // Below 0.000001 the log is held at 0, so x never becomes negative infinity (which
                // would make the contrast NaN). At 0.01, x is 4/6, about 0.67.
                float x = Mathf.Log10(Mathf.Max(1f, progressLinear * 1000000)) / 6; // Smooth curve for contrast animation
                _grabPassMaterial.SetFloat("_Brightness", Mathf.Lerp(.2f, 1f, progressLinear));
                _grabPassMaterial.SetFloat("_DarknessCircle", Mathf.Lerp(10f, 0f, progressLinear));
                _grabPassMaterial.SetFloat("_Blur", Mathf.Lerp(1f, 0f, progressLinear));
                _grabPassMaterial.SetFloat("_Saturation", Mathf.Lerp(.1f, 1f, progressLinear));
                // Blends a linear curve into the log curve as progress grows. Example at progress
                // 0.5: x = log10(500000)/6 ≈ 0.95, and Lerp(0.5, 0.95, 0.5) ≈ 0.725, so the
                // contrast is Lerp(60, 1, 0.725) ≈ 17.2.
                _grabPassContrast = Mathf.Lerp(60f, 1f, Mathf.Lerp(progressLinear, x, progressLinear));
                _grabPassContrastFluctuation = Mathf.Lerp(5, 0, progressLinear);
                
                // speed scales the whole ramp. speed must be positive, or progressLinear never
                // reaches 1.1 and the loop never ends.
                progressLinear += Time.deltaTime * .2f * speed;
                yield return new WaitForEndOfFrame();
            }
            // Sets the exact resting values, since the last loop pass can stop short of them.
            _grabPassMaterial.SetFloat("_Brightness", 1f);
            _grabPassMaterial.SetFloat("_DarknessCircle", 0f);
            _grabPassMaterial.SetFloat("_Blur", 0f);
            _grabPassMaterial.SetFloat("_Saturation", 1f);
            _grabPassContrast = 1f;
            _grabPassContrastFluctuation = 0;
        }

        public void BloodDrip()
        {
            if (_bloodDrip != null)
            {
                StopCoroutine(_bloodDrip);
            }
            // Restarting always begins the drip again from zero.
            _bloodDrip = IEBloodDrip();
            StartCoroutine(_bloodDrip);
        }
        private IEnumerator IEBloodDrip()
        {
            float progress = 0f;
            while (progress < 1f)
            {
                _grabPassMaterial.SetFloat("_BloodProgress", progress);
                // Progress grows by 0.2 per second, so the drip takes about five seconds to reach
                // full.
                progress += Time.deltaTime * .2f;
                yield return new WaitForEndOfFrame();
            }
            _grabPassMaterial.SetFloat("_BloodProgress", 1);
        }

        public void ClearBlood()
        {
            if (_bloodDrip != null)
            {
                // The running drip is stopped first, so it cannot overwrite the zero on its next
                // frame.
                StopCoroutine(_bloodDrip);
            }
            _grabPassMaterial.SetFloat("_BloodProgress", 0);
        }

        public void DistortScreen()
        {
            if (_distortion != null)
            {
                StopCoroutine(_distortion);
            }
            _distortion = IEDistortScreen();
            StartCoroutine(_distortion);
        }
        private IEnumerator IEDistortScreen()
        {
            float progress = 0f;
            while (progress < 1f)
            {
                // PingPong rises from 0 to 1 over the first half and falls back over the second.
                // Example: progress 0.75 gives PingPong(1.5, 1) = 0.5.
                _grabPassMaterial.SetFloat("_WeirdTransparency", Mathf.PingPong(progress * 2, 1f));
                // Adds a fresh random jitter of up to 0.4 each frame on top of the ping-pong
                // value.
                _grabPassMaterial.SetFloat("_Distortion", Mathf.PingPong(progress * 2, 1f) + Random.Range(0f, .4f));
                // Progress grows by 0.5 per second, so the distortion lasts about two seconds.
                progress += Time.deltaTime * .5f;
                yield return new WaitForEndOfFrame();
            }

            _grabPassMaterial.SetFloat("_WeirdTransparency", 0);
            _grabPassMaterial.SetFloat("_Distortion", 0);
        }
    }
}
