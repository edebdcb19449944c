/*
 * Turns the mouse into hover and click events for 3D objects. Each frame a ray is cast from the
 * real camera. Objects on the interactable layers get hover enter and exit when the hit changes,
 * plus the hit point and click start and release. Dragging off a held object releases it and
 * blocks further clicks until the button comes up.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class Raycaster : MonoBehaviour
    {
        [SerializeField] private Camera _realCamera;
        [SerializeField] private Camera _mainCamera;
        [SerializeField] private LayerMask _interactableMask;
        private Collider _lastSelectedObject;
        private IInteractable _lastSelectedIInteractable;
        private bool _holdingDown;
        private bool _slidOff;
        // Update is called once per frame
        void Update()
        {
            Vector2 mousePosition = 
                new Vector2((((Input.mousePosition.x / Screen.width) - 0.5f) * (_mainCamera.aspect / _realCamera.aspect)) + 0.5f, (Input.mousePosition.y / Screen.height));
            // Every collider on these layers must carry an IInteractable, because each hit is used
            // through GetComponent with no null check.
            Physics.Raycast(_realCamera.ViewportPointToRay(mousePosition), out RaycastHit hit, 20f, _interactableMask);
            if (hit.collider != _lastSelectedObject)
            {
                if (_lastSelectedObject != null)
                {
                    if (_holdingDown)
                    {
                        _slidOff = true;
                        _lastSelectedObject.gameObject.GetComponent<IInteractable>().OnClickRelease();
                    }
                    _lastSelectedObject.gameObject.GetComponent<IInteractable>().OnHoverExit();
                }

                if(hit.collider != null)
                {
                    hit.collider.gameObject.GetComponent<IInteractable>().OnHoverEnter();
                }
            }

            _lastSelectedObject = hit.collider;
            if (hit.collider != null)
            {
                hit.collider.gameObject.GetComponent<IInteractable>().Point = hit.point;
            }

            if (!_slidOff && hit.collider != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    hit.collider.GetComponent<IInteractable>().OnClickStart();
                }
                else if(Input.GetMouseButtonUp(0))
                {
                    hit.collider.GetComponent<IInteractable>().OnClickRelease();
                }
            }

            // Cleared only after the release was skipped, so an object slid onto gets no release.
            if (Input.GetMouseButtonUp(0) && _slidOff)
            {
                _slidOff = false;
            }

            if (!_slidOff)
            {
                _holdingDown = Input.GetMouseButton(0);
            }
        }
    }
}
