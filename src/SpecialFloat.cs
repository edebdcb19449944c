/*
 * Bobs and wobbles an object around the position and rotation it had at Start, recomputing both
 * every frame from the clock so nothing drifts.
 */
using UnityEngine;

namespace CwtD
{
    public class SpecialFloat : MonoBehaviour
    {
        [SerializeField] private float floatSpeed = 0.5f;
        [SerializeField] private float floatHeight = 0.5f;
        [SerializeField] private float rotationSpeed = 30f;

        private Vector3 originalPosition;
        private Quaternion originalRotation;

        void Start()
        {
            originalPosition = transform.position;
            originalRotation = transform.rotation;
        }

        void Update()
        {
            FloatObject();
        }

        private void FloatObject()
        {
            // With the defaults, the object rises and falls 0.5 units with a period of 2π/0.5,
            // about 12.6 s.
            float offset = Mathf.Sin(Time.time * floatSpeed) * floatHeight;

            Vector3 newPosition = originalPosition + Vector3.up * offset;
            transform.position = newPosition;

            // Yaw swings up to 5 degrees; at a rotationSpeed of 30, one cycle takes about 0.21 s.
            float rotationOffset = Mathf.Sin(Time.time*rotationSpeed)*5;

            Quaternion rotationChange = originalRotation * Quaternion.Euler(0, rotationOffset, 0);
            transform.rotation = rotationChange;
        }
    }
}
