using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Frames the view: eases the main camera to the pose set for the current CameraMode. A mode
    /// with no pose (Cutscene, moved by CutsceneManager) counts as reached at once.
    /// </summary>
    public class CameraControl : MonoBehaviour
    {
        // One pose per CameraMode, indexed by the mode's value.
        [SerializeField] private Transform[] _cameraPositions;
        [SerializeField] private float _movementSpeed = 1.5f;

        public CameraMode currentMode = CameraMode.Original;
        public bool hasReachedTargetPosition = false;

        private Vector3 _startPosition;
        private Quaternion _startRotation;
        private float _progress;

        void Start()
        {
            SetCameraMode(currentMode);
        }

        void Update()
        {
            Transform target = GetPose(currentMode);
            if (hasReachedTargetPosition || target == null)
            {
                return;
            }

            // Sine-eased move from where the camera was when the mode was set.
            _progress = Mathf.Min(_progress + _movementSpeed * Time.deltaTime, 1f);
            float x = Mathf.Sin((_progress - .5f) * Mathf.PI) / 2 + .5f;
            Camera.main.transform.SetPositionAndRotation(Vector3.Lerp(_startPosition, target.position, x), Quaternion.Lerp(_startRotation, target.rotation, x));
            hasReachedTargetPosition = _progress >= 1f;
        }

        public void SetCameraMode(CameraMode mode)
        {
            currentMode = mode;
            hasReachedTargetPosition = GetPose(mode) == null;
            Camera.main.transform.GetPositionAndRotation(out _startPosition, out _startRotation);
            _progress = 0f;
        }

        private Transform GetPose(CameraMode mode)
        {
            return _cameraPositions != null && (int)mode < _cameraPositions.Length ? _cameraPositions[(int)mode] : null;
        }
    }
}
