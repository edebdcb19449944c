/*
 * Each frame lays out the inherited grid, then eases this hand toward one of three poses and eases
 * the inherited spacing. In camera Cutscene mode it lies flat over playedCardPos and spacing is
 * left alone. During the CardPlaying phase, or while devilTurnBottleNeck holds, it moves to
 * devilHandPos with spacing going to 0.18; otherwise it moves to cheeseHandPos with spacing going
 * to 0.
 */
using UnityEngine;

namespace CwtD
{
    public class DevilHand : HandFunction
    {
        [SerializeField] private float movementSpeed = 1f;
        [SerializeField] private float rotationSpeed = 4f;
        [SerializeField] private GameObject devilHandPos;
        [SerializeField] private GameObject cameraHub;

        private CameraControl cam;

        void Start()
        {
            if (!recoveryInProgress)
            {
                UpdateGridLayout();
            }

            cam = cameraHub.GetComponent<CameraControl>();
        }

        void Update()
        {
            UpdateGridLayout();
            MoveDevilHand();
        }

        void MoveDevilHand()
        {
            Quaternion wantedRotation = devilHandPos.transform.rotation;
            Vector3 wantedPosition = devilHandPos.transform.position;
            float wantedSpacing;

            if (cam.currentMode == CameraMode.Cutscene)
            {
                wantedPosition = playedCardPos.transform.position;
                wantedRotation = Quaternion.Euler(90, 180, 0);
            }
            else if (gp.PhaseGame == GameplayManager.GamePhase.CardPlaying || devilTurnBottleNeck)
            {
                // While CheeseAlert is false the bottleneck flag stays set, which keeps this
                // branch active after the phase leaves CardPlaying.
                if (cheeseInput.CheeseAlert())
                {
                    devilTurnBottleNeck = false;
                }
                else
                {
                    devilTurnBottleNeck = true;
                }

                wantedSpacing = 0.18f;
                spacing = Mathf.Lerp(spacing, wantedSpacing, spacingLerpSpeed * Time.deltaTime);

                // Lerp with a per-frame fraction only nears its target, so spacing snaps once
                // within 0.001 of 0.18, or 0.0002 of 0 below.
                if (spacing >= 0.179)
                {
                    spacing = 0.18f;
                }

                wantedPosition = devilHandPos.transform.position;
                wantedRotation = devilHandPos.transform.rotation;
            }
            else
            {
                wantedSpacing = 0f;
                spacing = Mathf.Lerp(spacing, wantedSpacing, spacingLerpSpeed * Time.deltaTime);
                if (spacing <= 0.0002)
                {
                    spacing = 0f;
                }
                wantedPosition = cheeseHandPos.transform.position;
                wantedRotation = cheeseHandPos.transform.rotation;
            }


            // Each frame covers speed times deltaTime of the remaining gap, an ease-out: at 60 fps
            // and speed 1, about a sixtieth.
            transform.position = Vector3.Lerp(transform.position, wantedPosition, movementSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, wantedRotation, rotationSpeed * Time.deltaTime);
        }
    }
}
