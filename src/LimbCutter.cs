/*
 * Launches a severed limb. Awake records the limb's local pose and hides it at zero scale. CutLimb
 * puts the limb back at that pose relative to this object, detaches it into world space, gives it
 * its real size and kicks it with an impulse force and torque.
 */
using UnityEngine;

namespace CwtD
{
    public class LimbCutter : MonoBehaviour
    {
        [SerializeField] private Rigidbody _limbRigidbody;
        [SerializeField] private Vector3 _limbSize = Vector3.one;

        [SerializeField] private Vector3 _flightDirection;
        [SerializeField] private Vector3 _flightTorque;

        private Vector3 _limbPosition;
        private Quaternion _limbRotation;

        private void Awake()
        {
            _limbPosition = _limbRigidbody.transform.localPosition;
            _limbRotation = _limbRigidbody.transform.localRotation;
            _limbRigidbody.transform.localScale = Vector3.zero;
        }
        
        public void CutLimb()
        {
            _limbRigidbody.transform.parent = transform;
            _limbRigidbody.transform.localPosition = _limbPosition;
            _limbRigidbody.transform.localRotation = _limbRotation;
            // Detaching before scaling makes _limbSize the limb's scale in world space, with no
            // parent scale applied.
            _limbRigidbody.transform.parent = null;
            _limbRigidbody.transform.localScale = _limbSize;
            _limbRigidbody.isKinematic = true;
            _limbRigidbody.isKinematic = false;
            _limbRigidbody.AddForce(_flightDirection, ForceMode.Impulse);
            _limbRigidbody.AddTorque(_flightTorque, ForceMode.Impulse);
        }
    }
}
