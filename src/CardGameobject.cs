/*
 * Shows one card on the table and forwards player input on it. UpdateLook turns the card into
 * either an RPS card, where Id is the caller's index, or a special card, where Id is -1, and picks
 * its icon texture. MoveTo queues target poses. Update plays them one at a time, each eased over
 * about 0.2 seconds, and snaps to the exact target at the end. Hover and click forward to
 * UnityEvents only while the card is interactable and the game is in the CardGameIn state. Vanish
 * shrinks the card and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace CwtD
{
    public class CardGameobject : MonoBehaviour, IInteractable
    {
        [SerializeField] private CardIcon _cardIcon;
        [SerializeField] private CardGlow _cardGlow;
        
        [SerializeField] private Texture _rockTexture;
        [SerializeField] private Texture _paperTexture;
        [SerializeField] private Texture _scissorsTexture;

        [SerializeField] private Texture _cheeseTexture;
        [SerializeField] private Texture _multiplyDamageTexture;
        [SerializeField] private Texture _transmutationTexture;
        [SerializeField] private Texture _recoverCardTexture;
        [SerializeField] private Texture _removeOpponentCardTexture;
        [SerializeField] private Texture _healTexture;

        [SerializeField] private LocalizedString _cheeseDescription;
        [SerializeField] private LocalizedString _multiplyDamageDescription;
        [SerializeField] private LocalizedString _transmutationDescription;
        [SerializeField] private LocalizedString _recoverCardDescription;
        [SerializeField] private LocalizedString _removeOpponentCardDescription;
        [SerializeField] private LocalizedString _healDescription;

        [SerializeField] private GameObject _trail;
        [SerializeField] private ParticleSystem _healingParticles;
        [SerializeField] private Animator _transmuteIndicatorAnimator;

        /// <summary>
        /// Set by UpdateLook for special cards. Gates the hover and click events.
        /// </summary>
        public bool IsInteractable = true;

        public Vector3 Point { get; set; } // 3D point on the table this card is hovering. Used for saying where the card should go.
        public bool isSpecialCard { get; private set; }
        public Color GlowColor => _cardGlow.Color;
        public float GlowIntensity => _cardGlow.Intensity;

        public SpecialCard SpecialCard => _specialCard;
        public RPSCard RPSCard => _rPSCard;
        public int Id { get; private set; }


        /// <summary>
        /// Queue of pending target poses. The head entry is the move in progress, and
        /// _movementDuration counts down from 1 to 0 for it.
        /// </summary>
        private List<Movement> _movements;
        private float _movementDuration;
        private Vector3 _startPosition;
        private Quaternion _startRotation;


        private SpecialCard _specialCard;
        private RPSCard _rPSCard;

        public bool OwnerIsDevil;

        private void Start()
        {
            // UpdateLook may run before Start, so the list is created only if still missing and no
            // queued state is lost.
            if (_movements == null)
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            _movements = new List<Movement>();
        }


        public void ShiftRPSIcon(RPS rps)
        {
            // Values other than the three types leave the icon unchanged.
            switch (rps)
            {
                case RPS.Rock:
                    _cardIcon.SetTexture(_rockTexture);
                    break;
                case RPS.Paper:
                    _cardIcon.SetTexture(_paperTexture);
                    break;
                case RPS.Scissors:
                    _cardIcon.SetTexture(_scissorsTexture);
                    break;
            }
        }

        
        public void UpdateLook(RPSCard card, int id)
        {
            if (_movements == null)
            {
                Initialize();
            }
            
            Id = id;
            isSpecialCard = false;
            _rPSCard = card;
            Texture texture = card.Type switch
                { 
                    RPS.Rock => _rockTexture,
                    RPS.Paper => _paperTexture,
                    RPS.Scissors => _scissorsTexture,
                    _ => _rockTexture,
                };
            _cardIcon.SetTextureInstant(texture);
        }

        public void UpdateLook(SpecialCard card, bool ownerIsDevil)
        {
            if (_movements == null)
            {
                Initialize();
            }

            Id = -1;
            isSpecialCard = true;
            OwnerIsDevil = ownerIsDevil;
            // Special cards held by the devil cannot be hovered or clicked.
            IsInteractable = !ownerIsDevil;
            _specialCard = card;
            Texture texture = card switch
            {
                SpecialCard.MultiplyDamage => _multiplyDamageTexture,
                SpecialCard.Transmutation => _transmutationTexture,
                SpecialCard.RecoverCard => _recoverCardTexture,
                SpecialCard.RemoveOpponentCard => _removeOpponentCardTexture,
                SpecialCard.Healing => _healTexture,
                SpecialCard.Cheese => _cheeseTexture,
                _ => (Texture)Resources.Load(Constants.NothingSpritePath),
            };
            _cardIcon.SetTextureInstant(texture);
        }
        public string GetDescription()
        {
            // Reads _specialCard whether or not this is a special card. An unknown value yields a
            // visible placeholder text instead of throwing.
            return _specialCard switch
            {
                SpecialCard.Cheese => _cheeseDescription.GetLocalizedString(),
                SpecialCard.MultiplyDamage => _multiplyDamageDescription.GetLocalizedString(),
                SpecialCard.Transmutation => _transmutationDescription.GetLocalizedString(),
                SpecialCard.RecoverCard => _recoverCardDescription.GetLocalizedString(),
                SpecialCard.Healing => _healDescription.GetLocalizedString(),
                SpecialCard.RemoveOpponentCard => _removeOpponentCardDescription.GetLocalizedString(),
                _ => $"<DESCRIPTION MISSING FOR SPECIAL CARD {_specialCard}>",
            };
        }

        public void SetGlowIntensity(float intensity)
        {
            _cardGlow.SetIntensity(intensity);
        }

        public void SetGlowColor(Color color)
        {
            _cardGlow.SetColor(color);
        }

        public void ToggleHealingParticles(bool toggle)
        {
            if (toggle)
            {
                _healingParticles.Play();
            }
            else
            {
                _healingParticles.Stop();
            }
        }

        public void ToggleTransmuteIndicator(bool toggle)
        {
            if (toggle)
            {
                _transmuteIndicatorAnimator.CrossFade("TransmuteIndicator_PopUp", .1f);
            }
            else
            {
                _transmuteIndicatorAnimator.CrossFade("TransmuteIndicator_NoIndicator", .1f);
            }
        }

        public void Vanish()
        {
            StartCoroutine(Shrink());
            IEnumerator Shrink()
            {
                // Scale falls from 1 at 2 per second, so the card disappears in about half a
                // second before it is destroyed.
                float progress = 1;
                while(progress > 0)
                {
                    progress -= Time.deltaTime * 2;
                    transform.localScale = Vector3.one * progress;
                    yield return null;
                }
                Destroy(gameObject);
            }
        }

        private struct Movement
        {
            public Vector3 Position;
            public Quaternion Rotation;

            public Movement(Vector3 position, Quaternion rotation)
            {
                Position = position;
                Rotation = rotation;
            }
        }

        private void Update()
        {
            if (_movementDuration > 0) {
                // Eases the countdown into a 0-to-1 factor. Duration 1 gives 0, 0.5 gives 0.5 and
                // 0 gives 1. At 0.75 it gives 1 - (sin(0.25π)/2 + 0.5) ≈ 0.15.
                float x = 1 - (Mathf.Sin((_movementDuration - .5f) * Mathf.PI) / 2 + .5f);
                transform.SetLocalPositionAndRotation(
                    Vector3.Lerp(_startPosition, _movements[0].Position, x),
                    Quaternion.Lerp(_startRotation, _movements[0].Rotation, x)
                );
                // Five units per second, so one move takes about 0.2 seconds.
                _movementDuration -= Time.deltaTime * 5;
                if (_movementDuration <= 0)
                {
                    // The loop stops before the factor reaches 1, so the card snaps to the exact
                    // target. Then the move is dropped and the trail hidden.
                    transform.SetLocalPositionAndRotation(_movements[0].Position, _movements[0].Rotation);
                    _movements.RemoveAt(0);
                    _trail.SetActive(false);
                }
            }

            if (_movementDuration <= 0 && _movements.Count > 0)
            {
                // Each move starts from the current pose, so chained moves continue from where the
                // previous one ended.
                transform.GetLocalPositionAndRotation(out _startPosition, out _startRotation);
                _movementDuration = 1;
            }
        }

        public void MoveTo(Vector3 position, Vector3 rotation, bool hasTrail = true)
        {
            // rotation is given in Euler degrees.
            _movements.Add(new Movement(position, Quaternion.Euler(rotation)));
            // The trail setting takes effect at once, even while earlier moves are still queued.
            // It is turned off whenever any move finishes.
            _trail.SetActive(hasTrail);
        }

        public void OnHoverEnter()
        {
            if (IsInteractable && GameManager.InGameState == InGameState.CardGameIn)
            {
                OnHoverEnterEvent.Invoke();
            }
        }

        public void OnHoverExit()
        {
            if (IsInteractable && GameManager.InGameState == InGameState.CardGameIn)
            {
                OnHoverExitEvent.Invoke();
            }
        }

        public void OnClickStart()
        {
            if (IsInteractable && GameManager.InGameState == InGameState.CardGameIn)
            {
                OnClickEvent.Invoke();
            }
        }

        public void OnClickRelease()
        {

        }

        /// <summary>
        /// Raised by the hover and click handlers above, under the same interactable and game-state
        /// check.
        /// </summary>
        public UnityEvent OnClickEvent, OnHoverEnterEvent, OnHoverExitEvent;
    }
}
