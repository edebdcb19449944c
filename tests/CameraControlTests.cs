using UnityEngine;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>
    /// Poses up to Cutscene, whose slot is empty: Left only turns on the spot, Right moves and
    /// turns; the modes after Cutscene are past the end of the array.
    /// </summary>
    [Collection("Engine")]
    public class CameraControlTests
    {
        private readonly Transform[] _poses = new Transform[(int)CameraMode.Cutscene + 1];
        private CameraControl _control;
        private readonly Transform _camera;

        public CameraControlTests()
        {
            Rig.Play(() =>
            {
                GameObject hub = Rig.Obj("Hub");
                for (int i = 0; i < (int)CameraMode.Cutscene; i++)
                    _poses[i] = Rig.Obj("Pose" + i, hub.transform, i == 1 ? Vector3.zero : new Vector3(0f, 0.1f * i, 0.5f * i), new Vector3(0f, 30f * i, 0f)).transform;
                _control = Rig.Add<CameraControl>(hub, ("_cameraPositions", _poses));
            });
            _camera = Camera.main.transform;
            Rig.Frames(120);   // settles on Original, where the camera already is
            Assert.True(_control.hasReachedTargetPosition);
        }

        [Theory]
        [InlineData(CameraMode.Left)]
        [InlineData(CameraMode.Right)]
        public void EasesToThePoseAndReportsArrivalOnlyThere(CameraMode mode)
        {
            Transform pose = _poses[(int)mode];
            _control.SetCameraMode(mode);
            Assert.False(_control.hasReachedTargetPosition);
            Rig.Frames();
            // One frame in, the camera has only started to ease: not turned yet, not arrived.
            Assert.False(_control.hasReachedTargetPosition);
            Assert.True(Mathf.Abs((Quaternion.Inverse(pose.rotation) * _camera.rotation).w) < 0.9999f, "turned at once");
            Assert.True(Vector3.Distance(_camera.position, pose.position) <= Vector3.Distance(Vector3.zero, pose.position));

            int frames = 1;
            for (; !_control.hasReachedTargetPosition && frames < 600; frames++) Rig.Frames();
            Assert.InRange(frames, 10, 599);
            Rig.Near(pose.position, _camera.position, 1e-5f);
            Rig.Same(pose.rotation, _camera.rotation);
        }

        [Theory]
        [InlineData(CameraMode.Cutscene)]                  // slot left empty
        [InlineData(CameraMode.CheeseEatingCompetition)]   // no slot at all
        public void ModeWithoutPoseCountsAsReachedAtOnceAndLeavesTheCamera(CameraMode mode)
        {
            _control.SetCameraMode(CameraMode.Right);
            Rig.Frames(10);
            Vector3 position = _camera.position;
            Quaternion rotation = _camera.rotation;

            _control.SetCameraMode(mode);
            Assert.True(_control.hasReachedTargetPosition);
            Rig.Frames(30);
            Assert.True(_control.hasReachedTargetPosition);
            Rig.Near(position, _camera.position, 1e-6f);
            Rig.Same(rotation, _camera.rotation);
        }
    }
}
