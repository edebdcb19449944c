/*
 * Sways this object's parent every frame around two axes.
 */
using UnityEngine;

namespace CwtD
{
    public class PreAlphaTitle : MonoBehaviour
    {
        private Quaternion _startAngle;
        private Transform _parent;

        private void Start()
        {
            _parent = transform.parent;
            _startAngle = transform.rotation;
        }
        // Update is called once per frame
        void Update()
        {
            // Tilts up to 15 degrees; the X tilt repeats about every 25 s (2π/0.25) and the Y tilt
            // about every 12.6 s (2π/0.5).
            _parent.eulerAngles = new Vector3(Mathf.Sin(Time.time * 0.25f) * 15f, Mathf.Cos(Time.time * 0.5f) * 15f);
        }
    }
}
