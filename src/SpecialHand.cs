/*
 * Drives the special-ability hand. Each frame it runs the inherited collider and grid-layout steps
 * and eases the hand toward one of three anchors. With the camera in Down mode the hand goes to
 * spHandPos and the inherited spacing grows to 0.18. Otherwise the hovered flag picks the no-hover
 * or the trigger anchor, and spacing shrinks to 0. Hover and press are forwarded to public events
 * only in the CardGameIn state during the CardPlaying phase, and SpMenuActivate switches the
 * camera to Down.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class SpecialHand : HandFunction, IInteractable
    {
        // Movement speed for the hand object
        private float movementSpeed = 5.0f;
        /// <summary>
        /// Rate factor for easing rotation; at 60 frames per second, 5 times the frame time closes
        /// about 8% of the remaining gap each frame.
        /// </summary>
        private float rotationSpeed = 5.0f;

        public UnityEvent OnClickEvent;
        public UnityEvent OnHoverEnterEvent;
        public UnityEvent OnHoverExitEvent;

        [SerializeField] private GameObject spTriggerPos;
        [SerializeField] private GameObject sptriggerPosNoHover;
        [SerializeField] private ParticlePlayer particlePlayerPrkl;
        [SerializeField] private GameObject spHandPos;
        [SerializeField] private GameObject cameraHub;
        [SerializeField] private GameplayManager gameplayManager;
        /// <summary>
        /// Chooses between the two rest anchors when the camera is not in Down mode.
        /// </summary>
        private bool hovered = false;
        private CameraControl cam;

        public Vector3 Point { get; set; }

        /// <summary>
        /// The hand starts at the trigger anchor, so it does not sweep in during the first frames.
        /// </summary>
        void Start()
        {
            gameObject.transform.position = spTriggerPos.transform.position;
            gameObject.transform.rotation = spTriggerPos.transform.rotation;
            cam = cameraHub.GetComponent<CameraControl>();
        }

        void Update()
        {
            // MoveSpHand updates spacing before UpdateGridLayout runs in the same frame.
            HandColliderManager();
            MoveSpHand();
            UpdateGridLayout();
        }
        void MoveSpHand()
        {
            Vector3 targetPosition = gameObject.transform.position;
            Quaternion targetRotation = gameObject.transform.rotation;
            float spacingGrid = 0;

            if (cam.currentMode == CameraMode.Down)
            {
                // The particle is stopped on every frame the camera stays in Down mode.
                particlePlayerPrkl.StopParticle();
                spacingGrid = 0.18f;
                // Lerping by speed times frame time approaches 0.18 without reaching it, so the
                // value snaps to 0.18 once it is within 0.001.
                spacing = Mathf.Lerp(spacing, spacingGrid, spacingLerpSpeed * Time.deltaTime);

                if(spacing >= 0.179f)
                {
                    spacing = 0.18f;
                }
                targetPosition = spHandPos.transform.position;
                targetRotation = spHandPos.transform.rotation;
            }
            else if(hovered)
            {
                spacingGrid = 0f;
                spacing = Mathf.Lerp(spacing, spacingGrid, spacingLerpSpeed * Time.deltaTime);

                // Snaps to 0 once below 0.0002, so the eased value settles exactly.
                if (spacing <= 0.0002f)
                {
                    spacing = 0f;
                }

                targetPosition = sptriggerPosNoHover.transform.position;
                targetRotation = sptriggerPosNoHover.transform.rotation;
            }
            else
            {
                spacingGrid = 0f;
                spacing = Mathf.Lerp(spacing, spacingGrid, spacingLerpSpeed * Time.deltaTime);

                if (spacing <= 0.0002f)
                {
                    spacing = 0f;
                }

                targetPosition = spTriggerPos.transform.position;
                targetRotation = spTriggerPos.transform.rotation;
            }


            // Smoothly move the hand object towards the target position
            transform.position = Vector3.Lerp(transform.position, targetPosition, movementSpeed * Time.deltaTime);
            // Lerp clamps its factor at 1, so a frame longer than 0.2 seconds moves the hand
            // straight to the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Clears hovered, sending the hand to spTriggerPos; HoverModeOff sets it, sending the hand
        /// to sptriggerPosNoHover.
        /// </summary>
        public void HoverModeOn()
        {
            hovered = false;
        }
        public void HoverModeOff() 
        {
            hovered = true;
        }

        public void SpMenuActivate()
        {
            cam.SetCameraMode(CameraMode.Down);
        }

        /// <summary>
        /// Hover is ignored outside CardGameIn, and in any phase other than CardPlaying.
        /// </summary>
        public void OnHoverEnter()
        {
            switch (GameManager.InGameState)
            {
                case InGameState.CardGameIn:
                    switch (gameplayManager.PhaseGame)
                    {
                        case GameplayManager.GamePhase.CardPlaying:
                            OnHoverEnterEvent.Invoke();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    return;
            }
        }

        public void OnHoverExit()
        {
            switch (GameManager.InGameState)
            {
                case InGameState.CardGameIn:
                    switch (gameplayManager.PhaseGame)
                    {
                        case GameplayManager.GamePhase.CardPlaying:
                            OnHoverExitEvent.Invoke();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// The click event fires on press; release has no effect.
        /// </summary>
        public void OnClickStart()
        {
            switch (GameManager.InGameState)
            {
                case InGameState.CardGameIn:
                    switch (gameplayManager.PhaseGame)
                    {
                        case GameplayManager.GamePhase.CardPlaying:
                            OnClickEvent.Invoke();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    return;
            }
        }

        public void OnClickRelease()
        {
        }
    }
}
