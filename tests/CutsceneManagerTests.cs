using UnityEngine;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>
    /// CutsceneManager's single-axis camera setters, as a timeline calls them, on a manager whose
    /// object is inactive (so no story starts) and whose Update is run by hand each frame.
    /// </summary>
    [Collection("Engine")]
    public class CutsceneManagerTests
    {
        [Fact]
        public void SingleAxisCameraSettersKeepTheOtherAxes()
        {
            CutsceneManager manager = null;
            Transform camera = null;
            Rig.Play(() =>
            {
                camera = Rig.Obj("CutsceneCamera", null, new Vector3(1f, 2f, 3f), new Vector3(10f, 20f, 30f)).transform;
                GameObject go = Rig.Obj("CutsceneManager");
                go.SetActive(false);
                manager = Rig.Add<CutsceneManager>(go, ("_cameraTransform", camera));
            });
            var update = typeof(CutsceneManager).GetMethod("Update", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            manager.SetCameraPositionX(5f);
            manager.SetCameraPositionY(7f);
            manager.SetCameraRotationY(90f);
            for (int i = 0; i < 90; i++)
            {
                Rig.Frames();
                update.Invoke(manager, null);
            }
            Rig.Near(new Vector3(5f, 7f, 3f), camera.position);
            Rig.Same(Quaternion.Euler(10f, 90f, 30f), camera.rotation);
        }
    }
}
