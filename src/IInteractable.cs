/*
 * Contract for scene objects that react to hover and click and accept an interaction point.
 */
using UnityEngine;

namespace CwtD
{
    public interface IInteractable
    {
        public Vector3 Point { get; set; }
        public void OnHoverEnter();
        public void OnHoverExit();
        public void OnClickStart();
        public void OnClickRelease();
    }
}
