/*
 * MonoBehaviour whose Start and Update are empty, so attaching it changes nothing.
 */
using UnityEngine;

namespace CwtD
{
    public class CutsceneCameraControl : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
