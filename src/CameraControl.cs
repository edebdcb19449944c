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
        [SerializeField] private float _movementSpeed = 4f;

        public CameraMode currentMode = CameraMode.Original;
        public bool hasReachedTargetPosition = false;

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

            Transform cam = Camera.main.transform;
            cam.position = Vector3.Lerp(cam.position, target.position, _movementSpeed * Time.deltaTime);
            cam.rotation = Quaternion.Lerp(cam.rotation, target.rotation, _movementSpeed * Time.deltaTime);

            // Lerp only approaches its target, so the camera snaps once it is close.
            if (Vector3.Distance(cam.position, target.position) < 0.01f)
            {
                cam.SetPositionAndRotation(target.position, target.rotation);
                hasReachedTargetPosition = true;
            }
        }

        public void SetCameraMode(CameraMode mode)
        {
            currentMode = mode;
            hasReachedTargetPosition = GetPose(mode) == null;
        }

        private Transform GetPose(CameraMode mode)
        {
            return _cameraPositions != null && (int)mode < _cameraPositions.Length ? _cameraPositions[(int)mode] : null;
        }
    }
}
