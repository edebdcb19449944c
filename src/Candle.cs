/*
 * Flickers a light by adding a curve, looped every _curveDuration seconds, to a base intensity.
 */
using UnityEngine;

namespace CwtD
{
    public class Candle : MonoBehaviour
    {
        [SerializeField]
        private Light _light;
        [SerializeField]
        private float _curveDuration = 4f;
        [SerializeField]
        private float _baseIntensity = 1f;
        [SerializeField]
        private AnimationCurve _flickerCurve;

        private float _offset;
        
        
        private void Start()
        {
            // The random shift keeps candles out of step: with duration 4, time 5 and offset 0.2,
            // the curve is read at (5.2 / 4) % 1 = 0.3.
            _offset = Random.Range(0f, 1f);
        }

        private void Update()
        {
            _light.intensity = _baseIntensity + _flickerCurve.Evaluate(((Time.time + _offset) / _curveDuration) % 1f);
        }
    }
}
