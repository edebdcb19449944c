using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Holds a camera target position and rotation for cutscenes; none of its methods act on them.
    /// </summary>
    public class CutsceneCameraController : MonoBehaviour
    {
        [SerializeField] private Vector3 _targetPosition;
        [SerializeField] private Vector3 _targetRotation;

        private Vector3 _startingPosition;
        private Quaternion _startingRotation;

        public void SetCameraPosition(Vector3 newTarget)
        {

        }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
