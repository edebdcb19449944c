/*
 * Lets the player drag a ball along the local x axis between -_blankSpace and +_blankSpace and
 * reports its position as a value from 0 to 1. A click start begins dragging and a release ends
 * it. While dragging, LateUpdate follows the Point set by the caller and raises SliderResult every
 * frame. SetSliderValue places the ball from a 0–1 value without raising the event.
 */
using UnityEngine;

namespace CwtD
{
    public class Slider : MonoBehaviour, IInteractable
    {
        #region Variables

        [SerializeField]
        private Transform _sliderBall;

        /// <summary>
        /// Half-width of the track in local units.
        /// </summary>
        [SerializeField]
        private float _blankSpace = 0.3f;

        private bool _dragging;

        public delegate void SliderResultEvent(float value);

        public event SliderResultEvent SliderResult;

        public Vector3 Point { get; set; }

        #endregion

        // Interface Methods

        #region Interface Methods

        public void OnClickRelease()
        {
            _dragging = false;
        }
        public void OnClickStart()
        {
            _dragging = true;
        }
        public void OnHoverEnter()
        {
        }
        public void OnHoverExit()
        {
        }

        #endregion

        // Public Methods

        #region Public Methods

        public void SetSliderValue(float value)
        {
            value = Mathf.Clamp(value, 0f, 1f);
            // Maps 0..1 onto -1..1: for example 0.25 becomes -0.5, placing the ball at -0.5 ×
            // _blankSpace.
            value = value * 2f - 1f;
            _sliderBall.localPosition = Vector3.right * (value * _blankSpace);
        }

        #endregion

        // Private Methods

        #region Private Methods

        private void LateUpdate()
        {
            if (_dragging)
            {
                // Point is converted into this slider's local space, and only its x, clamped to
                // the track, is used.
                _sliderBall.localPosition = Vector3.right * Mathf.Clamp(transform.InverseTransformPoint(Point).x, -_blankSpace, _blankSpace);
                // Inverse of SetSliderValue: x = -_blankSpace gives 0, x = 0 gives 0.5 and x =
                // +_blankSpace gives 1.
                SliderResult?.Invoke((_sliderBall.localPosition.x / (_blankSpace) / 2f) + 0.5f);
            }
        }

        #endregion
    }
}
