/*
 * Forwards each of the four interaction callbacks to its own inspector-assigned UnityEvent without
 * any checks, so the scene defines what the button does.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class GenericButton : MonoBehaviour, IInteractable
    {
        [SerializeField] private UnityEvent _onClickReleased;
        [SerializeField] private UnityEvent _onClickStarted;
        [SerializeField] private UnityEvent _onHoverEntered;
        [SerializeField] private UnityEvent _onHoverExited;

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        public Vector3 Point { get; set; }

        public void OnClickRelease()
        {
            _onClickReleased.Invoke();
        }

        public void OnClickStart()
        {
            _onClickStarted.Invoke();
        }

        public void OnHoverEnter()
        {
            _onHoverEntered.Invoke();
        }

        public void OnHoverExit()
        {
            _onHoverExited.Invoke();
        }
    }
}
