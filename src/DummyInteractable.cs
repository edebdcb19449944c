/*
 * IInteractable whose click and hover callbacks do nothing; each frame it copies the world
 * position and rotation of an optional _fakeParent, following it without being its child.
 */
using UnityEngine;

namespace CwtD
{
    public class DummyInteractable : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private Transform _fakeParent;


        public Vector3 Point { get; set; }

        private bool _hasFakeParent;

        public void OnClickRelease()
        {
        }

        public void OnClickStart()
        {
        }

        public void OnHoverEnter()
        {
        }

        public void OnHoverExit()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
            // Checked once, so a _fakeParent assigned after Start is ignored.
            _hasFakeParent = _fakeParent != null;
            
        }

        // Update is called once per frame
        void Update()
        {
            if(_hasFakeParent)
            {
                transform.SetPositionAndRotation(_fakeParent.position, _fakeParent.rotation);
            }
            
        }
    }
}
