/*
 * Forwards clicks and hovers to inspector-assigned events only while GameManager's current main
 * menu submenu matches this button's submenu, so buttons belonging to other submenus stay inert
 * even when hit.
 */
using TMPro;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class MainMenuButton : MonoBehaviour, IInteractable
    {
        /// <summary>
        /// The submenu that every handler compares against GameManager.MainMenuSubmenu.
        /// </summary>
        [SerializeField] private MainMenuSubmenu _submenuInWhichTheButtonIsActive;
        [SerializeField] private UnityEvent _onClickReleased;
        [SerializeField] private UnityEvent _onClickStarted;
        [SerializeField] private UnityEvent _onHoverEntered;
        [SerializeField] private UnityEvent _onHoverExited;

        public Vector3 Point { get; set; }

        public void OnClickRelease()
        {
            if(GameManager.MainMenuSubmenu != _submenuInWhichTheButtonIsActive)
            {
                return;
            }
            _onClickReleased.Invoke();
        }

        public void OnClickStart()
        {
            if (GameManager.MainMenuSubmenu != _submenuInWhichTheButtonIsActive)
            {
                return;
            }
            _onClickStarted.Invoke();
        }

        public void OnHoverEnter()
        {
            if (GameManager.MainMenuSubmenu != _submenuInWhichTheButtonIsActive)
            {
                return;
            }
            _onHoverEntered.Invoke();
        }

        /// <summary>
        /// Exit is filtered too, so if the submenu changes while the pointer is over the button,
        /// its exit event never fires.
        /// </summary>
        public void OnHoverExit()
        {
            if (GameManager.MainMenuSubmenu != _submenuInWhichTheButtonIsActive)
            {
                return;
            }
            _onHoverExited.Invoke();
        }


        void Start()
        {
            
        }

        /// <summary>
        /// Updates every frame.
        /// </summary>
        void Update()
        {
            
        }
    }
}
