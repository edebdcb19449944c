/*
 * Drives a card duel between the player and a devil opponent by turning rule outcomes into a timed
 * queue of presentation steps. CardGameLogic decides results and raises events, and the handlers
 * here only append GameEvent entries to _gameEvents. Update takes one entry at a time: it first
 * moves the camera to the entry's wanted mode, then runs the entry's action, animations and
 * particles, then waits out its Delay. Player clicks go to PlayCard or SpecialCardClicked, which
 * queue steps and ask DevilAI for the devil's reply. _gamePhase gates input, and it returns to
 * CardPlaying only once the queue drains. Update does nothing until StartGame runs, and it stops
 * again after EndGame or PCDeath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Main finite state machine, manages the cards and turns etc.
    /// </summary>
    public class GameplayManager : MonoBehaviour
    {
        /// <summary>
        /// Visual steps a queued event can trigger through PlayGameAnimation. In each
        /// (GameAnimation, bool) pair, the bool is passed on as isDevil. None, Idle and ReceiveCard
        /// have no effect, so None works as a placeholder entry in a list.
        /// </summary>
        private enum GameAnimation
        {
            None,
            Idle,
            PlayCard,
            ReceiveCard,
            LoseHealth,
            GainHealth,
            Thinking,
            PlayerCardAttack,
            PlayerCardFaceDown,
            PlayerCardTurnFaceUp,
            PlayerCardLose,
            DevilCardFaceDown,
            DevilCardTurnFaceUp,
            DevilCardAttack,
            DevilCardLose,
            Rebirth,
            LookAtOwnPlayedCards,
            StopLookingAtOwnPlayedCards
        }

        /// <summary>
        /// Glow color put on both rows of RPS cards while a MultiplyDamage effect is active, unless
        /// a healing effect has already colored them.
        /// </summary>
        [SerializeField]
        private Color _evilLookingCardGlowColor = Color.red;
        [SerializeField]
        private Color _healingCardColor = Color.green;
        /// <summary>
        /// Base glow intensity for the damage effect. MakeCardsEvilLooking multiplies it by
        /// CardGameLogic.DamageMultiplier, so 1.5 with a multiplier of 2 gives 3.
        /// </summary>
        [SerializeField]
        private float _evilLookingCardGlowIntensity = 1.5f;

        #region SERIALIZABLES
        /// <summary>
        /// Update switches this to each event's WantedCameraMode. Its hasReachedTargetPosition
        /// gates both queue progress and pausing.
        /// </summary>
        [SerializeField]
        private CameraControl _cameraControl = default;
        [SerializeField]
        private PauseMenu _pauseMenu = default;

        [Header("Animators")]
        [SerializeField]
        private Animator _devilAnimator;
        [SerializeField]
        private Animator _playerArmLeftAnimator = default;
        [SerializeField]
        private Animator _playerArmRightAnimator = default;
        [SerializeField]
        private Animator _fiend1Animator = default;
        [SerializeField]
        private Animator _fiend2Animator = default;
        [SerializeField]
        private Animator _friend1Animator = default;
        [SerializeField]
        private Animator _friend2Animator = default;
        [SerializeField]
        private Animator _gnomeAnimator = default;
        /// <summary>
        /// Animators on the two table slots where played cards sit. Their transforms also serve as
        /// spawn points for the damage and anticipation particles.
        /// </summary>
        [SerializeField]
        private Animator _playerCardPosAnimator = default;
        [SerializeField]
        private Animator _devilCardPosAnimator = default;
        [SerializeField]
        private Animator _playerHelmetAnimator = default;
        
        // Cards
        [SerializeField]
        private CardGameobject[] _pcRPSCards = default;
        /// <summary>
        /// Scene objects for the devil's RPS cards. Awake pairs them by index with the card data
        /// from CardGameLogic. GetCardGameobjectFromRPSCard expects six entries here and six in the
        /// player's array.
        /// </summary>
        [SerializeField]
        private CardGameobject[] _devilRPSCards = default;

        /// <summary>
        /// Discard piles, one per side. PutCardToSide moves the round's card here, and RecoverCard
        /// and RecoverAllCards return cards to the hand passed in.
        /// </summary>
        [SerializeField]
        private DiscardedCards _pCDiscardedCards = default;
        [SerializeField]
        private DiscardedCards _devilDiscardedCards = default;

        /// <summary>
        /// Hand controllers that run the play and discard motions. Update picks one by the event
        /// card's OwnerIsDevil.
        /// </summary>
        [SerializeField, Header("HandFunctions")]
        private HandFunction _pcHand = default;
        [SerializeField]
        private HandFunction _devilHand = default;

        /// <summary>
        /// Played when a player card is queued, and again once when a special card reaches its
        /// floating point in IEPlaySpecialCard.
        /// </summary>
        [SerializeField, Header("Particles")]
        private ParticleSystem _specialCardParticle = default;
        [SerializeField]
        private ParticleSystem _pCardDamageParticle = default;
        [SerializeField]
        private ParticleSystem _dCardDamageParticle = default;
        [SerializeField]
        private ParticleSystem _cardAttackParticle = default;
        [SerializeField]
        private ParticleSystem _cardAnticipation = default;

        /// <summary>
        /// Spawned at the owner's trigger position when a special card is drawn.
        /// </summary>
        [SerializeField, Header("Special Card Particles")]
        private ParticleSystem _specialCardGained = default;
        /// <summary>
        /// Effect particles for each special card type. Switch expressions pick one when a special
        /// card play is queued, and unlisted types fall back to the recovery effect.
        /// </summary>
        [SerializeField]
        private ParticleSystem _sDoubleDamage = default;
        [SerializeField]
        private ParticleSystem _sTransmute = default;
        [SerializeField]
        private ParticleSystem _sCheese = default;
        [SerializeField]
        private ParticleSystem _sRecovery = default;
        [SerializeField]
        private ParticleSystem _sRemoveOpponentsCard = default;
        [SerializeField]
        private ParticleSystem _sHealCard = default;

        [SerializeField, Header("Arrow")]
        private ParticleSystem _arrowParticle = default;

        /// <summary>
        /// Point the played special card flies toward in IEPlaySpecialCard, with a small vertical
        /// bob added.
        /// </summary>
        [SerializeField, Header("Locations")]
        private Transform _specialCardPlayingPosition = default;
        [SerializeField]
        private Transform _pSpecialCardTriggerPosition = default;
        [SerializeField]
        private Transform _specialCardEffectPosition = default;
        [SerializeField]
        private Transform _dSpecialCardTriggerPosition = default;
        /// <summary>
        /// Prompt components for special cards that need a choice. Each reports back through
        /// SpecialInputResult, which OnSpecialInputResult handles. RPS card clicks are forwarded to
        /// the transmutation prompt while it is open.
        /// </summary>
        [SerializeField]
        private SpecialInput _transmutationInput = default;
        [SerializeField]
        private SpecialInput _recoverCardInput = default;
        [SerializeField]
        private SpecialInput _cheeseInput = default;
        /// <summary>
        /// Parents for drawn special cards, one per side, used by MoveSpecialCardToHand.
        /// </summary>
        [SerializeField, Header("Hands")]
        private GameObject _specialHand = default;
        [SerializeField]
        private GameObject _devilSpecialHand = default;
        #endregion

        #region FIELDS
        // Other
        private CardGameobject _lastPlayedPCCard;
        /// <summary>
        /// The two cards of the current round. PlayCard sets them, and they are used when the
        /// round's cards are put aside and again in EndGame.
        /// </summary>
        private CardGameobject _lastPlayedDevilCard;

        // Logic
        private CardGameLogic _cardGameLogic;
        /// <summary>
        /// Created in Awake around the same CardGameLogic instance, so the AI reads the live game
        /// state when it picks cards and answers prompts.
        /// </summary>
        private DevilAI _devilAI;

        // Achievement Stuffs
        public Action GameFinished;
        /// <summary>
        /// Per-game counters, reset in StartGame and added to the save file in EndGame. Dead
        /// friends are counted when the death animation plays; lost limbs are counted when the
        /// logic reports the loss.
        /// </summary>
        private int _deadFriendsThisRound;
        private int _lostLimbsThisRound;


        // Other
        private bool _gameInProgress;
        /// <summary>
        /// Track which glow effect currently covers the RPS cards. While either flag is set, the
        /// pre-effect look is held in _oldRPSCardColor and _oldRPSCardGlowIntensity.
        /// </summary>
        private bool _cardsLookEvil;
        private bool _cardsHeal;
        /// <summary>
        /// Blend time in seconds for every Animator.CrossFade call here.
        /// </summary>
        private float _crossFadeDuration = 0.1f;
        #region AnimationStuffs
        /// <summary>
        /// First-in, first-out queue of presentation steps. Handlers append to it, Update consumes
        /// from index 0, and StartGame clears it.
        /// </summary>
        private List<GameEvent> _gameEvents;
        /// <summary>
        /// Time left before the next queued event may run. Update counts it down at deltaTime times
        /// _speedMultiplier.
        /// </summary>
        private float _delay;
        #endregion

        // Camera state
        private bool _cameraIsInCorrectPlace = true;

        // Limbs
        private int _pcHealth;
        /// <summary>
        /// The manager's own health counts. StartGame sets them, and they change only when a queued
        /// LoseHealth or GainHealth animation plays, so they trail CardGameLogic's values while
        /// events wait in the queue. They pick the devil's play and thinking animations and the
        /// limb stages.
        /// </summary>
        private int _devilHealth;

        // Game phase
        private GamePhase _gamePhase;
        /// <summary>
        /// Kept so Rebirth can skip the fiends' respawn clips in the tutorial.
        /// </summary>
        private GameType _gameType;

        // Special cards
        private List<CardGameobject> _pCSpecialCards;
        /// <summary>
        /// Scene objects of the special cards each side holds. A card is added when its draw event
        /// runs, removed when its play event runs, and vanished in EndGame.
        /// </summary>
        private List<CardGameobject> _devilSpecialCards;
        /// <summary>
        /// The special card the open prompt belongs to. RPSCardClicked forwards clicks only when it
        /// is Transmutation.
        /// </summary>
        private SpecialCard _specialInputEffect;
        /// <summary>
        /// While true, Update returns at once, so the queue stays frozen until a prompt reports its
        /// result.
        /// </summary>
        private bool _waitingForSpecialInput;

        // Card visuals before special effects
        private float _oldRPSCardGlowIntensity;
        /// <summary>
        /// Snapshot taken from the first player card before a glow effect starts.
        /// MakeCardsLookNormal applies it to every card.
        /// </summary>
        private Color _oldRPSCardColor;

        // Speed
        private float _speedMultiplier = 2f;

        #endregion

        /// <summary>
        /// Returns the manager's trailing count, not CardGameLogic.DevilHealth.
        /// </summary>
        public int DevilHealth
        {
            get => _devilHealth;
        }

        /// <summary>
        /// Current input phase; see GamePhase for what each value allows.
        /// </summary>
        public GamePhase PhaseGame
        {
            get => _gamePhase;
        }

        #region MAIN METHODS (Awake, OnEnable, OnDisable, Update)

        /// <summary>
        /// Builds the rule model and the AI once per component. CardGameLogic hands back the card
        /// data for both sides, and entry i is bound to scene card i, so later lookups can compare
        /// RPSCard references. The loop runs to pcCards.Length over both scene arrays and the devil
        /// data array, so each of them needs at least that many entries.
        /// </summary>
        private void Awake()
        {
            _pCSpecialCards = new List<CardGameobject>();
            _devilSpecialCards = new List<CardGameobject>();
            _gameEvents = new List<GameEvent>();

            _cardGameLogic = new CardGameLogic(out RPSCard[] pcCards, out RPSCard[] devilCards);
            _devilAI = new DevilAI(_cardGameLogic);

            for (int i = 0; i < pcCards.Length; i++)
            {
                _pcRPSCards[i].UpdateLook(pcCards[i], i);
                _pcRPSCards[i].OwnerIsDevil = false;

                _devilRPSCards[i].UpdateLook(devilCards[i], i);
                _devilRPSCards[i].OwnerIsDevil = true;
            }
        }

        /// <summary>
        /// Subscribes every rule event to a handler that queues presentation steps. This depends on
        /// Awake having created _cardGameLogic, and Unity runs Awake before the first OnEnable.
        /// </summary>
        private void OnEnable()
        {
            _cardGameLogic.PlayerLostHealth += OnLoseHealth;
            _cardGameLogic.PlayerGainedHealth += OnGainHealth;
            _cardGameLogic.PlayerBeatCard += OnPlayerBeatCard;
            _cardGameLogic.CardsTied += OnCardsTied;
            _cardGameLogic.RecoverCards += OnRecoverCards;
            _cardGameLogic.RPSCardRecovered += OnRPSCardRecovered;
            _cardGameLogic.RPSCardLost += OnRPSCardLost;
            _cardGameLogic.RPSCardTransmuted += OnRPSCardTransmuted;
            _cardGameLogic.PutCardsToSide += OnPutCardsToSide;
            _cardGameLogic.PlayerWon += OnGameWon;

            _cardGameLogic.PlayerGainedSpecialCard += OnPlayerGainedSpecialCard;
            _cardGameLogic.SpecialInputRequired += OnSpecialInputRequired;
            _cardGameLogic.SpecialCardPlayed += OnSpecialCardPlayed;

            _transmutationInput.SpecialInputResult += OnSpecialInputResult;
            _recoverCardInput.SpecialInputResult += OnSpecialInputResult;
            _cheeseInput.SpecialInputResult += OnSpecialInputResult;
        }

        /// <summary>
        /// Removes exactly the same subscriptions, so disabling and re-enabling does not attach
        /// each handler twice.
        /// </summary>
        private void OnDisable()
        {
            _cardGameLogic.PlayerLostHealth -= OnLoseHealth;
            _cardGameLogic.PlayerGainedHealth -= OnGainHealth;
            _cardGameLogic.PlayerBeatCard -= OnPlayerBeatCard;
            _cardGameLogic.CardsTied -= OnCardsTied;
            _cardGameLogic.RecoverCards -= OnRecoverCards;
            _cardGameLogic.RPSCardRecovered -= OnRPSCardRecovered;
            _cardGameLogic.RPSCardLost -= OnRPSCardLost;
            _cardGameLogic.RPSCardTransmuted -= OnRPSCardTransmuted;
            _cardGameLogic.PutCardsToSide -= OnPutCardsToSide;
            _cardGameLogic.PlayerWon -= OnGameWon;

            _cardGameLogic.PlayerGainedSpecialCard -= OnPlayerGainedSpecialCard;
            _cardGameLogic.SpecialInputRequired -= OnSpecialInputRequired;
            _cardGameLogic.SpecialCardPlayed -= OnSpecialCardPlayed;

            _transmutationInput.SpecialInputResult -= OnSpecialInputResult;
            _recoverCardInput.SpecialInputResult -= OnSpecialInputResult;
            _cheeseInput.SpecialInputResult -= OnSpecialInputResult;
        }

        #region UPDATE

        /// <summary>
        /// Runs the event queue, one entry per pass. Nothing happens before StartGame or while a
        /// prompt is open. The camera is settled first: an entry whose WantedCameraMode differs
        /// from the current mode only starts the camera move and returns, and the entry stays at
        /// index 0 until hasReachedTargetPosition is true. Example: a LoseHealth entry with Delay 5
        /// waits for the camera pan, plays, then holds the queue for 5 / 2 = 2.5 seconds at the
        /// default multiplier.
        /// </summary>
        private void Update()
        {
            if (!_gameInProgress || _waitingForSpecialInput)
                return;

            // Pause keys work only while the player may act, so the menu cannot open in the middle
            // of a queued sequence.
            if (_gamePhase == GamePhase.CardPlaying)
            {
                if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.F1))
                {
                    Pause();
                }
            }

            // Clears the wait that was set when a camera move started for the head entry.
            if (!_cameraIsInCorrectPlace && _cameraControl.hasReachedTargetPosition)
            {
                _cameraIsInCorrectPlace = true;
            }

            if (_delay <= 0f && _gameEvents.Count > 0 && _cameraIsInCorrectPlace)
            {
                GameEvent gameEvent = _gameEvents[0];
                // The entry is not removed here; it runs on a later frame, once the camera has
                // arrived.
                if (gameEvent.WantedCameraMode != _cameraControl.currentMode)
                {
                    _cameraIsInCorrectPlace = false;
                    _cameraControl.SetCameraMode(gameEvent.WantedCameraMode);
                    return;
                }

                // Entries without a card leave this null. Only the card-bearing cases below use
                // it.
                HandFunction handFunction = null;
                if (gameEvent.Card != null)
                    handFunction = gameEvent.Card.OwnerIsDevil ? _devilHand : _pcHand;

                switch (gameEvent.EventType)
                {
                    // devilTurnBottleNeck is lowered once the devil's card is placed, and raised
                    // again when the phase returns to CardPlaying or a game starts.
                    case EventType.PlayCard:
                        handFunction.PlayCard(gameEvent.Card);
                        if (gameEvent.Card.OwnerIsDevil)
                        {
                            _devilHand.devilTurnBottleNeck = false;
                        }
                        break;
                    case EventType.DiscardCard:
                        handFunction.DiscardCard(gameEvent.Card);
                        break;
                    // Both cards are detached from the table slots before they move to the discard
                    // piles. MakeCardsLookNormal then ends any damage or healing glow, so a
                    // special effect lasts one round.
                    case EventType.PutCardToSide:
                        _lastPlayedPCCard.transform.parent = null;
                        _lastPlayedDevilCard.transform.parent = null;
                        _pCDiscardedCards.PutCardToSide(_lastPlayedPCCard);
                        _devilDiscardedCards.PutCardToSide(_lastPlayedDevilCard);
                        MakeCardsLookNormal();
                        break;
                    case EventType.RecoverCard:
                        if (gameEvent.Card.OwnerIsDevil)
                        {
                            _devilDiscardedCards.RecoverCard(gameEvent.Card, handFunction);
                        }
                        else
                        {
                            _pCDiscardedCards.RecoverCard(gameEvent.Card, handFunction);
                        }
                        break;
                    // Returns every discarded card on both sides to its owner's hand in one step.
                    case EventType.RecoverAllCards:
                        _pCDiscardedCards.RecoverAllCards(_pcHand);
                        _devilDiscardedCards.RecoverAllCards(_devilHand);
                        break;
                    // Reads the card's type when the step runs, so the icon matches the type
                    // CardGameLogic holds at dequeue time, not the type passed to
                    // OnRPSCardTransmuted.
                    case EventType.TransmuteCard:
                        gameEvent.Card.ShiftRPSIcon(gameEvent.Card.RPSCard.Type);
                        break;
                    // Spawns a new special card from Resources at a fixed table point. The owner
                    // is set before UpdateLook, the card is recorded in the owner's list, and it
                    // is sent to the owner's special hand.
                    case EventType.SpecialCardDrawn:
                        GameObject specialCardGO = UnityEngine.Object.Instantiate(Resources.Load(Constants.SpecialCardObjectPath),
                        new Vector3(1.7409f, 1.3742f, -2.1230f),
                        Quaternion.Euler(-90f, 0f, 0f)) as GameObject;
                        CardGameobject card = specialCardGO.GetComponent<CardGameobject>();
                        card.OwnerIsDevil = gameEvent.IsDevil;
                        card.UpdateLook(gameEvent.SpecialCard, gameEvent.IsDevil);
                        if (gameEvent.IsDevil)
                        {
                            _devilSpecialCards.Add(card);
                        }
                        else
                        {
                            _pCSpecialCards.Add(card);
                        }
                        MoveSpecialCardToHand(gameEvent.IsDevil, card);
                        break;
                    // The card leaves the owner's list before PlaySpecialCard destroys it. The
                    // event's Delay is reused as the flight duration, and both are scaled by the
                    // same multiplier, so the queue waits exactly as long as the flight.
                    case EventType.SpecialCardPlayed:
                        if (gameEvent.Card.OwnerIsDevil)
                        {
                            _devilSpecialCards.Remove(gameEvent.Card);
                        }
                        else
                        {
                            _pCSpecialCards.Remove(gameEvent.Card);
                        }
                        PlaySpecialCard(gameEvent.Card, gameEvent.Delay);
                        break;
                    case EventType.SpecialCardEffect:
                        DoSpecialCardEffect(gameEvent.SpecialCard);
                        break;
                    // Opens the prompt. This sets _waitingForSpecialInput, so from the next frame
                    // Update stops until the result arrives.
                    case EventType.SpecialInput:
                        DoSpecialCardInputPrompt(gameEvent.SpecialCard);
                        break;
                    case EventType.EndGame:
                        EndGame();
                        break;
                    case EventType.PCDeath:
                        PCDeath();
                        break;
                }

                // Animations and particles run after the entry's action, each list in order.
                if (gameEvent.AnimationsToPlay != null)
                {
                    foreach (var anim in gameEvent.AnimationsToPlay)
                    {
                        PlayGameAnimation(anim.Item1, anim.Item2);
                    }
                }
                if (gameEvent.ParticlesToPlay != null)
                {
                    foreach (var particle in gameEvent.ParticlesToPlay)
                    {
                        PlayParticleAtLocation(particle.Item1, particle.Item2);
                    }
                }

                // This entry's Delay now holds back the next one. A Delay of 0 lets the next entry
                // run on the following frame.
                _delay = gameEvent.Delay;
                _gameEvents.RemoveAt(0);
            }
            else if (_delay <= 0f && _gameEvents.Count == 0 && _gamePhase == GamePhase.Blocked)
            {
                // The game is in a state where the gameplay can continue. PC can play a card
                _cameraControl.SetCameraMode(CameraMode.Original);
                // Input reopens only once the queue is empty and the last Delay has run out. A
                // SpecialInput phase is left untouched here.
                _gamePhase = GamePhase.CardPlaying;
                _devilHand.devilTurnBottleNeck = true;
            }

            // The countdown happens after dispatch, so a new Delay starts shrinking in the same
            // frame. With the multiplier of 2, a Delay of 1 lasts about half a second.
            if (_delay > 0f)
            {                
                _delay -= Time.deltaTime * _speedMultiplier;
            }
        }
        #endregion

        #endregion

        #region MAIN METHODS (StartGame, Pause)

        /// <summary>
        /// Resets per-game state and starts a round. It throws if a game is running, and only
        /// EndGame and PCDeath clear _gameInProgress. Health starts at 3 in the tutorial and 9
        /// otherwise, matching the limb stages in LoseHealthAnimation. The phase starts as Blocked,
        /// so input opens only after the queue has drained, including anything
        /// CardGameLogic.StartGame queues.
        /// </summary>
        public void StartGame(GameType gameType, List<SpecialCard> whiteListedSpecialCards)
        {
            if (_gameInProgress)
            {
                throw new InvalidOperationException("Can't start new game when one is already in progress!");
            }
            _gameType = gameType;
            if (gameType == GameType.Tutorial)
            {
                _pcHealth = 3;
                _devilHealth = 3;
            }
            else
            {
                _pcHealth = 9;
                _devilHealth = 9;
            }
            // Events the last game queued after its end are dropped.
            _gameEvents.Clear();
            // Called after the queue is cleared, so events the new game raises here stay queued.
            _cardGameLogic.StartGame(gameType, whiteListedSpecialCards);
            _gameInProgress = true;
            _deadFriendsThisRound = 0;
            _lostLimbsThisRound = 0;
            _cameraControl.SetCameraMode(CameraMode.Original);
            _gamePhase = GamePhase.Blocked;
            _devilHand.devilTurnBottleNeck = true;
        }

        /// <summary>
        /// Opens the menu only once the camera has stopped moving.
        /// </summary>
        private void Pause()
        {
            if(_cameraControl.hasReachedTargetPosition)
                _pauseMenu.Pause();
        }
        #endregion

        #region EVENT HANDLERS
        /// <summary>
        /// Queues a discard of the scene card that matches the lost rule card. The scene card is
        /// looked up when the event is raised, not when it runs.
        /// </summary>
        private void OnRPSCardLost(RPSCard card)
        {
            CardGameobject lostCard = GetCardGameobjectFromRPSCard(card);
            GameEvent move = new GameEvent()
            {
                EventType = EventType.DiscardCard,
                WantedCameraMode = CameraMode.Original,
                Delay = 1f,
                Card = lostCard
            };
            _gameEvents.Add(move);
        }

        /// <summary>
        /// isDevil names the winner. A devil win queues only the death sequence. A player win
        /// queues a 5 second pause, the Rebirth animation held for 10 seconds, then EndGame; at the
        /// default multiplier these last 2.5 and 5 seconds of real time.
        /// </summary>
        private void OnGameWon(bool isDevil)
        {
            if (isDevil) // Player has died...
            {
                GameEvent death = new GameEvent()
                {
                    EventType = EventType.PCDeath,
                    WantedCameraMode = CameraMode.Original
                };
                _gameEvents.Add(death);
            }
            else // Player has won!
            {
                GameEvent beginDevilDeathAnim = new GameEvent()
                {
                    Delay = 5f,
                    EventType = EventType.Animation,
                    WantedCameraMode = CameraMode.Original
                };
                _gameEvents.Add(beginDevilDeathAnim);

                GameEvent devilDeathAnim = new GameEvent()
                {
                    EventType = EventType.Animation,
                    Delay = 10f,
                    AnimationsToPlay = new List<(GameAnimation, bool)>()
                    {
                        (GameAnimation.Rebirth, true)
                    },
                    WantedCameraMode = CameraMode.Original
                };
                _gameEvents.Add(devilDeathAnim);

                GameEvent end = new GameEvent()
                {
                    EventType = EventType.EndGame,
                    WantedCameraMode = CameraMode.Original
                };
                _gameEvents.Add(end);
            }
        }

        /// <summary>
        /// Queues the glow change for the card's effect. DoSpecialCardEffect ignores every type
        /// other than MultiplyDamage and Healing.
        /// </summary>
        private void OnSpecialCardPlayed(bool isDevil, SpecialCard card)
        {
            GameEvent move = new GameEvent()
            {
                SpecialCard = card,
                EventType = EventType.SpecialCardEffect,
                Delay = 1f,
                WantedCameraMode = CameraMode.Original
            };
            _gameEvents.Add(move);
        }

        /// <summary>
        /// For the devil, DevilAI may answer at once. Its result goes straight to CardGameLogic,
        /// and only a 3 to 5 second thinking pose is queued for show, plus a look at the devil's
        /// discards for RecoverCard. A null answer falls back to the same on-screen prompt the
        /// player gets.
        /// </summary>
        private void OnSpecialInputRequired(bool isDevil, SpecialCard card)
        {
            if (isDevil)
            {
                int[] result = _devilAI.AnswerPrompt(card, _devilRPSCards);

                if (result != null)
                {
                    float thinkingDuration = UnityEngine.Random.Range(3f, 5f);
                    GameEvent thinking = new GameEvent()
                    {
                        EventType = EventType.Animation,
                        Delay = thinkingDuration,
                        AnimationsToPlay = new List<(GameAnimation, bool)>()
                        {
                            (GameAnimation.Thinking, true),
                            (card == SpecialCard.RecoverCard ? GameAnimation.LookAtOwnPlayedCards : GameAnimation.None, true)
                        },
                        WantedCameraMode = CameraMode.Original
                    };

                    GameEvent thinkingDone = new GameEvent()
                    {
                        EventType = EventType.Animation,
                        Delay = 1f,
                        AnimationsToPlay = new List<(GameAnimation, bool)>()
                        {
                            (GameAnimation.Idle, true),
                            (card == SpecialCard.RecoverCard ? GameAnimation.StopLookingAtOwnPlayedCards : GameAnimation.None, true)
                        },
                        WantedCameraMode = CameraMode.Original
                    };
                    _gameEvents.Add(thinking);
                    _gameEvents.Add(thinkingDone);

                    // The result is handed over before the thinking steps have played, so any
                    // events it raises queue behind them.
                    _cardGameLogic.SetSpecialInputResult(result);
                }
                else
                {
                    GameEvent specialCardPrompt = new GameEvent()
                    {
                        SpecialCard = card,
                        EventType = EventType.SpecialInput,
                        Delay = 1f,
                        WantedCameraMode = CameraMode.Original
                    };
                    _gameEvents.Add(specialCardPrompt);
                }
            }
            else
            {
                GameEvent specialCardPrompt = new GameEvent()
                {
                    SpecialCard = card,
                    EventType = EventType.SpecialInput,
                    Delay = 1f,
                    WantedCameraMode = CameraMode.Original
                };
                _gameEvents.Add(specialCardPrompt);
            }
        }

        /// <summary>
        /// Applies the table-wide glow for effects that last the round. Other card types have no
        /// visual here.
        /// </summary>
        private void DoSpecialCardEffect(SpecialCard card)
        {
            switch (card)
            {
                case SpecialCard.MultiplyDamage:
                    MakeCardsEvilLooking();
                    break;
                case SpecialCard.Healing:
                    MakeCardsLookLikeTheyHeal();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Freezes the queue and routes clicks to the prompt for the given card.
        /// OnSpecialInputResult clears the flag and the phase again.
        /// </summary>
        private void DoSpecialCardInputPrompt(SpecialCard card)
        {
            _waitingForSpecialInput = true;
            _gamePhase = GamePhase.SpecialInput;
            _specialInputEffect = card;

            switch (card)
            {
                case SpecialCard.Transmutation:
                    _transmutationInput.AskForInput();
                    break;
                case SpecialCard.RecoverCard:
                    _recoverCardInput.AskForInput();
                    break;
                case SpecialCard.Cheese:
                    _cheeseInput.AskForInput();
                    break;
                case SpecialCard.RemoveOpponentCard:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reparents the card under the owner's special hand first, then passes a zero position and
        /// orientation, with a true flag, to MoveTo.
        /// </summary>
        private void MoveSpecialCardToHand(bool isDevil, CardGameobject specialCard)
        {
            Vector3 targetPosition = Vector3.zero;
            Vector3 targetOrientation = Vector3.zero;

            if (!isDevil)
            {
                specialCard.gameObject.transform.SetParent(_specialHand.transform);
            }
            else
            {
                specialCard.gameObject.transform.SetParent(_devilSpecialHand.transform);
            }

            specialCard.MoveTo(targetPosition, targetOrientation, true);
        }

        /// <summary>
        /// Shared handler for the results of all three prompt components.
        /// </summary>
        private void OnSpecialInputResult(int[] result)
        {
            _cardGameLogic.SetSpecialInputResult(result);
            _waitingForSpecialInput = false;
            // Back through Blocked, so the player plays on only once the events the result raised
            // have run.
            _gamePhase = GamePhase.Blocked;
        }

        /// <summary>
        /// Counts only player-side deaths for the save file. LoseHealthAnimation calls it at health
        /// 6 and 3.
        /// </summary>
        private void OnCharacterDied(bool isPlayerAligned)
        {
            if(isPlayerAligned)
            {
                _deadFriendsThisRound++;
            }
        }

        /// <summary>
        /// Queues the draw. The particle fires at the owner's trigger position, and the scene card
        /// itself is created only when the step runs.
        /// </summary>
        private void OnPlayerGainedSpecialCard(bool isDevil, SpecialCard specialCard)
        {
            GameEvent move = new GameEvent()
            {
                EventType = EventType.SpecialCardDrawn,
                WantedCameraMode = CameraMode.Original,
                IsDevil = isDevil,
                Delay = .5f,
                SpecialCard = specialCard,
                ParticlesToPlay = new List<(ParticleSystem, Transform)>()
                {
                    (_specialCardGained, isDevil ? _dSpecialCardTriggerPosition : _pSpecialCardTriggerPosition)
                }
            };
            _gameEvents.Add(move);
        }

        /// <summary>
        /// Counts a lost limb for the player at once, then queues the LoseHealth animation with a 5
        /// second hold. The camera comes from CardGameLogic's health at the time of the call: for
        /// the player, 6 or more gives Right and 3 to 5 gives Left; for the devil, 6 or more gives
        /// FiendLeft and 3 to 5 gives FiendRight; below 3 either side uses Original. Example:
        /// player health 4 gives Left.
        /// </summary>
        private void OnLoseHealth(bool isDevil)
        {
            if (!isDevil)
            {
                _lostLimbsThisRound++;
            }

            int health = isDevil ? _cardGameLogic.DevilHealth : _cardGameLogic.PCHealth;
            GameEvent loseHealth = new GameEvent() { 
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.LoseHealth, isDevil)
                }, 
                Delay = 5f,
                WantedCameraMode = (health >= 6 && !isDevil) ? CameraMode.Right 
                : (health >= 3 && !isDevil) ? CameraMode.Left 
                : (health >= 6 && isDevil) ? CameraMode.FiendLeft 
                : (health >= 3 && isDevil) ? CameraMode.FiendRight : CameraMode.Original
            };
            _gameEvents.Add(loseHealth);
        }

        /// <summary>
        /// Same layout as OnLoseHealth, but with strict comparisons. Player health 7 gives Right, 6
        /// gives Left and 3 gives Original; the devil maps to FiendLeft and FiendRight the same
        /// way.
        /// </summary>
        private void OnGainHealth(bool isDevil)
        {
            int health = isDevil ? _cardGameLogic.DevilHealth : _cardGameLogic.PCHealth;
            GameEvent gainHealth = new GameEvent()
            {
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.GainHealth, isDevil)
                },
                Delay = 5f,
                WantedCameraMode = (health > 6 && !isDevil) ? CameraMode.Right
                : (health > 3 && !isDevil) ? CameraMode.Left
                : (health > 6 && isDevil) ? CameraMode.FiendLeft
                : (health > 3 && isDevil) ? CameraMode.FiendRight : CameraMode.Original
            };
            _gameEvents.Add(gainHealth);
        }

        /// <summary>
        /// A tie plays the lose animation on both table cards.
        /// </summary>
        private void OnCardsTied()
        {
            GameEvent playerCardTurn = new GameEvent()
            {
                AnimationsToPlay = new List<(GameAnimation, bool)>(){
                    (GameAnimation.DevilCardLose, true),
                    (GameAnimation.PlayerCardLose, false),
                },
                Delay = 1f,
                WantedCameraMode = CameraMode.PlayedCard
            };
            _gameEvents.Add(playerCardTurn);
        }

        /// <summary>
        /// Queues the winning card's attack and the losing card's lose animation, with the damage
        /// particle at the losing card's slot. The bools in the pairs are computed from isDevil,
        /// but PlayGameAnimation does not read them for these card animations.
        /// </summary>
        private void OnPlayerBeatCard(bool isDevil)
        {
            if (!isDevil)
            {
                GameEvent playerCardWins = new GameEvent()
                {
                    AnimationsToPlay = new List<(GameAnimation, bool)>(){
                    (GameAnimation.PlayerCardAttack, !isDevil),
                    (GameAnimation.DevilCardLose, isDevil),
                },
                    Delay = 1f,
                    WantedCameraMode = CameraMode.PlayedCard,
                    ParticlesToPlay = new List<(ParticleSystem, Transform)>()
                {
                    (_pCardDamageParticle, _devilCardPosAnimator.transform),
                }
                };
                _gameEvents.Add(playerCardWins);
            }
            else if (isDevil)
            {
                GameEvent devilCardWins = new GameEvent()
                {
                    AnimationsToPlay = new List<(GameAnimation, bool)>(){
                    (GameAnimation.DevilCardAttack, isDevil),
                    (GameAnimation.PlayerCardLose, !isDevil),
                },
                    Delay = 1f,
                    WantedCameraMode = CameraMode.PlayedCard,
                    ParticlesToPlay = new List<(ParticleSystem, Transform)>()
                {
                    (_dCardDamageParticle, _playerCardPosAnimator.transform),
                }
                };
                _gameEvents.Add(devilCardWins);
            }
        }

        /// <summary>
        /// Queues the clearing of the round's cards, then lets DevilAI choose special cards to
        /// play. Each chosen card is queued as a play with a 5 second hold and its type's particle,
        /// so the devil's plays run after the table is cleared.
        /// </summary>
        private void OnPutCardsToSide()
        {
            GameEvent putToSide = new GameEvent()
            {
                EventType = EventType.PutCardToSide,
                Delay = .1f,
                WantedCameraMode = CameraMode.Original
            };
            _gameEvents.Add(putToSide);

            if (_devilSpecialCards.Count > 0)
            {
                // The AI is asked only when the devil holds at least one special card.
                foreach (CardGameobject specialCard in _devilAI.PlayedSpecialCards(_devilSpecialCards, _devilRPSCards, _pcRPSCards))
                {
                    // Throw it on table
                    putToSide = new GameEvent()
                    {
                        EventType = EventType.SpecialCardPlayed,
                        Delay = 5f,
                        Card = specialCard,
                        WantedCameraMode = CameraMode.Original,
                        AnimationsToPlay = new List<(GameAnimation, bool)>()
                        {
                            (GameAnimation.PlayCard, true)
                        },
                        ParticlesToPlay = new List<(ParticleSystem, Transform)>
                        {
                            specialCard.SpecialCard switch
                            {
                                SpecialCard.MultiplyDamage => (_sDoubleDamage, _specialCardEffectPosition),
                                SpecialCard.Transmutation => (_sTransmute, _specialCardEffectPosition),
                                SpecialCard.Cheese => (_sCheese, _specialCardEffectPosition),
                                SpecialCard.RecoverCard => (_sRecovery, _specialCardEffectPosition),
                                SpecialCard.RemoveOpponentCard => (_sRemoveOpponentsCard, _specialCardEffectPosition),
                                SpecialCard.Healing => (_sHealCard, _specialCardEffectPosition),
                                _ => (_sRecovery, _specialCardEffectPosition)
                            }
                        }
                    };
                    _gameEvents.Add(putToSide);
                }
            }
        }

        /// <summary>
        /// Queues a single step that returns all discards on both sides to the hands.
        /// </summary>
        private void OnRecoverCards()
        {
            GameEvent recoverCards = new GameEvent()
            {
                EventType = EventType.RecoverAllCards,
                Delay = 1f,
                WantedCameraMode = CameraMode.Original
            };
            _gameEvents.Add(recoverCards);
        }

        /// <summary>
        /// Looks up the scene card when the event is raised. The owner's discard pile is chosen
        /// when the step runs.
        /// </summary>
        private void OnRPSCardRecovered(RPSCard card)
        {
            GameEvent recover = new GameEvent()
            {
                EventType = EventType.RecoverCard,
                Delay = 1f,
                WantedCameraMode = CameraMode.Original,
                Card = GetCardGameobjectFromRPSCard(card)
            };
            _gameEvents.Add(recover);
        }

        /// <summary>
        /// The type argument is not stored; the TransmuteCard step reads the card's type when it
        /// runs.
        /// </summary>
        private void OnRPSCardTransmuted(RPSCard card, RPS type)
        {
            GameEvent transmute = new GameEvent()
            {
                EventType = EventType.TransmuteCard,
                Delay = 1f,
                WantedCameraMode = CameraMode.Original,
                Card = GetCardGameobjectFromRPSCard(card)
            };
            _gameEvents.Add(transmute);
        }

        #endregion

        #region Input handling (PlayCard, SpecialCardClicked)
        /// <summary>
        /// Entry point for clicks on RPS cards. During CardPlaying the click plays the card; during
        /// a transmutation prompt it goes to the prompt, which needs _transmutationInput to be a
        /// TransmuteInput or the cast throws. Clicks in Blocked are ignored.
        /// </summary>
        public void RPSCardClicked(CardGameobject card)
        {
            if (_gamePhase == GamePhase.CardPlaying)
            {
                PlayCard(card);
                GameManager.AudioManager.PlayAudioAtLocation(card.transform.position, EGameSFX._SFX_CARD, 1f);
            }
            else if(_gamePhase == GamePhase.SpecialInput)
            {
                if(_specialInputEffect == SpecialCard.Transmutation)
                    ((TransmuteInput)_transmutationInput).PickCard(card);
            }
        }

        /// <summary>
        /// Queues a special card play, but only during CardPlaying. The phase stays CardPlaying
        /// until the step runs and PlaySpecialCard sets Blocked. The card is detached from the hand
        /// and its interaction flag turned off while it waits in the queue.
        /// </summary>
        public void SpecialCardClicked(CardGameobject card)
        {
            if (_gamePhase == GamePhase.CardPlaying)
            {
                GameEvent playCard = new GameEvent()
                {
                    EventType = EventType.SpecialCardPlayed,
                    Delay = 5f,
                    Card = card,
                    WantedCameraMode = CameraMode.Original,
                    AnimationsToPlay = new List<(GameAnimation, bool)>()
                    {
                        (GameAnimation.PlayCard, false)
                    },
                    ParticlesToPlay = new List<(ParticleSystem, Transform)>()
                    {
                        card.SpecialCard switch
                        {
                            SpecialCard.MultiplyDamage => (_sDoubleDamage, _specialCardEffectPosition),
                            SpecialCard.Transmutation => (_sTransmute, _specialCardEffectPosition),
                            SpecialCard.Cheese => (_sCheese, _specialCardEffectPosition),
                            SpecialCard.RecoverCard => (_sRecovery, _specialCardEffectPosition),
                            SpecialCard.RemoveOpponentCard => (_sRemoveOpponentsCard, _specialCardEffectPosition),
                            SpecialCard.Healing => (_sHealCard, _specialCardEffectPosition),
                            _ => (_sRecovery, _specialCardEffectPosition)
                        }
                    }
                };
                _gameEvents.Add(playCard);
                card.gameObject.transform.parent = null;
                card.IsInteractable = false;
            }
        }
        #endregion

        #region Visual card effects (MakeCardsEvilLooking, MakeCardsLookLikeTheyHeal, MakeCardsLookNormal)
        /// <summary>
        /// Snapshots the pre-effect look only when no effect is active, so a second effect does not
        /// overwrite the values MakeCardsLookNormal restores. While healing is active, the green
        /// color stays and only the intensity rises. Example: intensity 1.5 and DamageMultiplier 2
        /// give 3 on every card.
        /// </summary>
        private void MakeCardsEvilLooking()
        {
            if (!_cardsLookEvil && !_cardsHeal)
            {
                _oldRPSCardColor = _pcRPSCards[0].GlowColor;
                _oldRPSCardGlowIntensity = _pcRPSCards[0].GlowIntensity;
            }
            _cardsLookEvil = true;
            foreach(CardGameobject card in _pcRPSCards)
            {
                if(!_cardsHeal)
                    card.SetGlowColor(_evilLookingCardGlowColor);
                card.SetGlowIntensity(_evilLookingCardGlowIntensity * _cardGameLogic.DamageMultiplier);
            }
            foreach (CardGameobject card in _devilRPSCards)
            {
                if (!_cardsHeal)
                    card.SetGlowColor(_evilLookingCardGlowColor);
                card.SetGlowIntensity(_evilLookingCardGlowIntensity * _cardGameLogic.DamageMultiplier);
            }
        }
        /// <summary>
        /// Healing always sets the green color and turns on the particles, overriding the damage
        /// color, but it keeps any raised intensity.
        /// </summary>
        private void MakeCardsLookLikeTheyHeal()
        {
            if (!_cardsLookEvil && !_cardsHeal)
            {
                _oldRPSCardColor = _pcRPSCards[0].GlowColor;
                _oldRPSCardGlowIntensity = _pcRPSCards[0].GlowIntensity;
            }
            _cardsHeal = true;
            foreach (CardGameobject card in _pcRPSCards)
            {
                card.ToggleHealingParticles(true);
                card.SetGlowColor(_healingCardColor);
            }
            foreach (CardGameobject card in _devilRPSCards)
            {
                card.ToggleHealingParticles(true);
                card.SetGlowColor(_healingCardColor);
            }
        }
        /// <summary>
        /// Returns early when no effect is active, so the snapshot is applied only after one was
        /// taken. Every card gets the one snapshot taken from the first player card.
        /// </summary>
        private void MakeCardsLookNormal()
        {
            if (!_cardsLookEvil && !_cardsHeal)
                return;

            _cardsHeal = false;
            _cardsLookEvil = false;
            foreach (CardGameobject card in _pcRPSCards)
            {
                card.ToggleHealingParticles(false);
                card.SetGlowColor(_oldRPSCardColor);
                card.SetGlowIntensity(_oldRPSCardGlowIntensity);
            }
            foreach (CardGameobject card in _devilRPSCards)
            {
                card.ToggleHealingParticles(false);
                card.SetGlowColor(_oldRPSCardColor);
                card.SetGlowIntensity(_oldRPSCardGlowIntensity);
            }
        }
        #endregion

        #region Special cards (PlaySpecialCard, IEPlaySpecialCard)
        /// <summary>
        /// Blocks input, tells CardGameLogic which side played which special card, and starts the
        /// flight animation, which destroys the card at the end. Events CardGameLogic raises during
        /// the call are appended behind any steps already queued.
        /// </summary>
        private void PlaySpecialCard(CardGameobject card, float duration)
        {
            _gamePhase = GamePhase.Blocked;

            _cardGameLogic.PlaySpecialCard(card.OwnerIsDevil, card.SpecialCard);
            StartCoroutine(IEPlaySpecialCard(card, duration));
        }

        /// <summary>
        /// Moves the card over duration / _speedMultiplier real seconds while timer goes from 0 to
        /// 1. A duration of 0 is raised to 0.01 to avoid dividing by zero. Example: duration 5 and
        /// multiplier 2 give 2.5 seconds.
        /// </summary>
        private IEnumerator IEPlaySpecialCard(CardGameobject card, float duration)
        {
            float timer = 0;

            if(duration == 0f)
            {
                duration = .01f;
            }

            duration /= _speedMultiplier;

            Transform t = card.transform;
            t.GetPositionAndRotation(out Vector3 pos, out Quaternion rot);

            bool hasPlayed = false;

            while (timer < 1f)
            {
                // Both Lerps use timer * 5, which Unity clamps to 1, so the card reaches the
                // bobbing target by timer 0.2. After that it follows the bob and a spin of timer^4
                // * 400 degrees.
                t.SetPositionAndRotation(Vector3.Lerp(pos, _specialCardPlayingPosition.position + .1f * Mathf.Sin(Time.time) * Vector3.up, timer * 5f),
                    Quaternion.Lerp(rot, Quaternion.Euler(20f, -Mathf.Pow(timer, 4) * 400f, 0f), timer * 5f));

                // Fires the shared particle once, on the first frame after the card arrives.
                if (timer > .2f && !hasPlayed)
                {
                    _specialCardParticle.Play();
                    hasPlayed = true;
                }
                // Shrinks linearly from full size at 0.8 to zero at 1; at 0.9 the scale is 0.5.
                if (timer > .8f)
                {
                    t.localScale = (1f - timer) * 5f * Vector3.one;
                }

                timer += Time.deltaTime / duration;

                // Wait for next frame
                yield return new WaitForEndOfFrame();
            }
            // The card object is destroyed only after the flight loop ends.
            Destroy(card.gameObject);
        }

        #endregion

        #region PlayCard (PlayCard)
        /// <summary>
        /// Queues the full reveal for a player card and asks the AI for the devil's reply. Order:
        /// the player card is placed face down, an optional 3 to 5 second thinking pose plays, then
        /// the devil's play animation, then its card is placed, then both cards turn face up under
        /// the PlayedCard camera.
        /// </summary>
        private void PlayCard(CardGameobject card)
        {
            // The last argument rises by 0.1 for each card CardGameLogic reports in the player's
            // hand; three cards give 1.0.
            GameManager.AudioManager.PlayAudioAtLocation(card.gameObject.transform.position, EGameSFX._TWO_WHISPERS, .7f + (_cardGameLogic.GetPlayerCardsInHand().Count * .1f));
            // Blocking at once means further clicks are ignored until the queue drains.
            _gamePhase = GamePhase.Blocked;

            GameEvent playingCard = new GameEvent()
            {
                EventType = EventType.PlayCard,
                Delay = .2f,
                Card = card,
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.PlayCard, false),
                    (GameAnimation.PlayerCardFaceDown, false)
                },
                WantedCameraMode = CameraMode.Original,
                ParticlesToPlay = new List<(ParticleSystem, Transform)>()
                {
                    (_specialCardParticle, _playerCardPosAnimator.transform),
                    (_cardAnticipation, _playerCardPosAnimator.transform)
                }
            };
            _gameEvents.Add(playingCard);

            // ... Other player thinking ...
            float thinkingDuration = UnityEngine.Random.Range(3f, 5f);
            GameEvent thinking = new GameEvent()
            {
                EventType = EventType.Animation,
                Delay = thinkingDuration,
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.Thinking, true)
                },
                WantedCameraMode = CameraMode.Original
            };
            // Uses the manager's trailing devil health, the same threshold PlayGameAnimation
            // checks before showing the thinking pose.
            if(GetDevilCardsInHand().Count > 1 && _devilHealth >= 3) // Devil has at least two cards
                _gameEvents.Add(thinking);

            // Always play animation
            GameEvent thinkingOver = new GameEvent()
            {
                EventType = EventType.Animation,
                Delay = .5f,
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.PlayCard, true),
                    (GameAnimation.DevilCardFaceDown, true)
                },
                WantedCameraMode = CameraMode.Original
            };
            _gameEvents.Add(thinkingOver);

            // Then do the AI stuff
            CardGameobject devilCard = _devilAI.PickCard(_devilRPSCards, _pcRPSCards);


            // Stored for the later put-to-side step and for EndGame.
            _lastPlayedPCCard = card;
            _lastPlayedDevilCard = devilCard;
            GameEvent devilPlaysCard = new GameEvent()
            {
                EventType = EventType.PlayCard,
                Delay = 1f,
                Card = devilCard,
                WantedCameraMode = CameraMode.Original
            };
            _gameEvents.Add(devilPlaysCard);

            GameEvent cardsOver = new GameEvent()
            {
                Delay = 2f,
                WantedCameraMode = CameraMode.PlayedCard,
                AnimationsToPlay = new List<(GameAnimation, bool)>()
                {
                    (GameAnimation.PlayerCardTurnFaceUp, false),
                    (GameAnimation.DevilCardTurnFaceUp, true)
                }
            };
            _gameEvents.Add(cardsOver);

            // Called last, so every outcome event it raises lands behind the reveal steps queued
            // above.
            _cardGameLogic.PlayCards(card.RPSCard, devilCard.RPSCard);
        }
        #endregion

        #region GameAnimations (PlayGameAnimation, LoseHealthAnimation, GainHealthAnimation)
        /// <summary>
        /// Runs one animation entry from a dequeued event. Health-changing entries also update the
        /// manager's counts here, so the shown health follows the animation, not the rule. A player
        /// card play has no animation here; for the devil the clip depends on its count: 1 picks
        /// one of two armless clips, 2 the one-arm clip, and anything else one of three full clips.
        /// The int Random.Range excludes the upper bound.
        /// </summary>
        private void PlayGameAnimation(GameAnimation animation, bool isDevil)
        {
            switch (animation)
            {
                case GameAnimation.PlayCard:
                    if (isDevil)
                    {
                        if (_devilHealth == 1)
                        {
                            string[] anims = new string[]
                            {
                                "D_PlayingCardArmless",
                                "D_PlayingCardArmless 2"
                            };
                            _devilAnimator.CrossFade(anims[UnityEngine.Random.Range(0, anims.Length)], _crossFadeDuration);
                        }
                        else if (_devilHealth == 2)
                        {
                            _devilAnimator.CrossFade("D_PlayingCardOneArm", _crossFadeDuration);
                        }
                        else
                        {
                            string[] anims = new string[]
                            {
                                "D_PlayingCard",
                                "D_PlayingCard 2",
                                "D_PlayingCard 3"
                            };
                            _devilAnimator.CrossFade(anims[UnityEngine.Random.Range(0, anims.Length)], _crossFadeDuration);
                        }
                    }
                    break;
                // The count is decremented before animating, so the stage shown is the health
                // after the loss.
                case GameAnimation.LoseHealth:
                    // Subtract from health.
                    if (isDevil)
                        _devilHealth--;
                    else
                        _pcHealth--;

                    LoseHealthAnimation(isDevil, isDevil ? _devilHealth : _pcHealth);
                    break;
                case GameAnimation.GainHealth:
                    // Add to health.
                    if (isDevil)
                        _devilHealth++;
                    else
                        _pcHealth++;

                    GainHealthAnimation(isDevil, isDevil ? _devilHealth : _pcHealth);
                    break;
                case GameAnimation.Idle:

                    break;
                case GameAnimation.ReceiveCard:
                    break;
                case GameAnimation.Thinking:
                    // No thinking pose when the devil's count is below 3.
                    if (_devilHealth >= 3)
                        _devilAnimator.CrossFade("D_Thinking", _crossFadeDuration);
                    break;
                case GameAnimation.PlayerCardAttack:
                    _playerCardPosAnimator.CrossFade("PCard_Attack", _crossFadeDuration);
                    break;
                case GameAnimation.PlayerCardFaceDown:
                    _playerCardPosAnimator.CrossFade("PCard_FaceDown", _crossFadeDuration);

                    break;
                case GameAnimation.PlayerCardTurnFaceUp:
                    _playerCardPosAnimator.CrossFade("PCard_TurnFaceUp", _crossFadeDuration);

                    break;
                case GameAnimation.PlayerCardLose:
                    _playerCardPosAnimator.CrossFade("PCard_Lose", _crossFadeDuration);

                    break;
                case GameAnimation.DevilCardFaceDown:
                    _devilCardPosAnimator.CrossFade("DCard_FaceDown", _crossFadeDuration);
                    break;
                case GameAnimation.DevilCardTurnFaceUp:
                    _devilCardPosAnimator.CrossFade("DCard_TurnFaceUp", _crossFadeDuration);
                    break;
                case GameAnimation.DevilCardAttack:
                    _devilCardPosAnimator.CrossFade("DCard_Attack", _crossFadeDuration);
                    break;
                case GameAnimation.DevilCardLose:
                    _devilCardPosAnimator.CrossFade("DCard_Lose", _crossFadeDuration);
                    break;
                // Plays the respawn clips directly instead of crossfading. The fiends' clips are
                // skipped in the tutorial.
                case GameAnimation.Rebirth:
                    if(_gameType != GameType.Tutorial)
                    {
                        _fiend1Animator.Play("FI_Respawn");
                        _fiend2Animator.Play("FI2_Respawn");
                    }
                    _devilAnimator.Play("D_Respawn");
                    break;
                // Switches RecoveringActivated on the devil's discard pile around the RecoverCard
                // thinking pose.
                case GameAnimation.LookAtOwnPlayedCards:
                    _devilDiscardedCards.RecoveringActivated(true);
                    break;
                case GameAnimation.StopLookingAtOwnPlayedCards:
                    _devilDiscardedCards.RecoveringActivated(false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Maps the health after a loss to a stage. Devil side, counting down from 9: fiend one
        /// loses two arms and dies at 6, fiend two does the same down to 3, then the devil loses
        /// two limbs and its head at 0. Player side: friend one from 8 to 6, friend two from 5 to
        /// 3, then the player's left arm at 2 and right arm at 1, each with a screen distortion; 9
        /// and 0 show nothing. Example: in the tutorial, the first loss from 3 gives 2.
        /// </summary>
        private void LoseHealthAnimation(bool isDevil, int health)
        {
            if (isDevil)
            {
                switch (health)
                {
                    case 9:
                        
                        break;
                    case 8:
                        _fiend1Animator.CrossFade("FI_LeftArmGone", _crossFadeDuration);
                        break;
                    case 7:
                        _fiend1Animator.CrossFade("FI_BothArmsGone", _crossFadeDuration);
                        break;
                    case 6:
                        
                        _fiend1Animator.CrossFade("FI_Death", _crossFadeDuration);
                        break;
                    case 5:
                        _fiend2Animator.CrossFade("FI2_LeftArmGone", _crossFadeDuration);
                        break;
                    case 4:
                        _fiend2Animator.CrossFade("FI2_BothArmsGone", _crossFadeDuration);
                        break;
                    case 3:
                        
                        _fiend2Animator.CrossFade("FI2_Death", _crossFadeDuration);
                        break;
                    case 2:
                        _devilAnimator.CrossFade("D_LoseLimb", _crossFadeDuration);
                        break;
                    case 1:
                        _devilAnimator.CrossFade("D_LoseSecondLimb", _crossFadeDuration);
                        break;
                    case 0:
                        _devilAnimator.CrossFade("D_LoseHead", _crossFadeDuration);
                        break;
                }
            }
            else
            {
                switch (health)
                {
                    case 9:
                        break;
                    case 8:
                        _friend1Animator.CrossFade("Fr_LeftLimbLost", _crossFadeDuration);
                        
                        break;
                    case 7:
                        _friend1Animator.CrossFade("Fr_RightLimbLost", _crossFadeDuration);
                        break;
                    case 6:
                        _friend1Animator.Play("Fr_Death");
                        // Friend deaths feed the save counter through OnCharacterDied.
                        OnCharacterDied(true);
                        break;
                    case 5:
                        _friend2Animator.Play("Fr_LeftLimbLost");
                        break;
                    case 4:
                        _friend2Animator.Play("Fr_RightLimbLost");
                        break;
                    case 3:
                        _friend2Animator.Play("Fr_Death");
                        OnCharacterDied(true);
                        break;
                    case 2:
                        _playerArmLeftAnimator.Play("P_LoseArmLeft");

                        GameManager.CameraEffects.DistortScreen();
                        
                        break;
                    case 1:
                        _playerArmRightAnimator.Play("P_LoseArmRight");

                        GameManager.CameraEffects.DistortScreen();
                        
                        break;
                    case 0:
                        
                        break;
                }
            }
        }
        /// <summary>
        /// Inverse of LoseHealthAnimation: the health after a gain restores what was lost on the
        /// step down from it. Example: going from 1 to 2 regrows the player's right arm, which was
        /// lost at 1, and reaching 3 regrows the left. On both sides, values below 2 or above 9
        /// show nothing.
        /// </summary>
        private void GainHealthAnimation(bool isDevil, int health)
        {
            if (isDevil)
            {
                switch (health)
                {
                    case 9:
                        _fiend1Animator.Play("FI_LeftLimbGrowsBack");
                        break;
                    case 8:
                        _fiend1Animator.Play("FI_RightLimbGrowsBack");
                        break;
                    case 7:
                        _fiend1Animator.Play("FI_HeadGrowsBack");
                        break;
                    case 6:
                        _fiend2Animator.Play("FI2_LeftLimbGrowsBack");
                        break;
                    case 5:
                        _fiend2Animator.Play("FI2_RightLimbGrowsBack");
                        break;
                    case 4:
                        _fiend2Animator.Play("FI2_HeadGrowsBack");
                        break;
                    case 3:
                        _devilAnimator.Play("D_LimbRestoration");
                        break;
                    case 2:
                        _devilAnimator.Play("D_LimbRestoration 2");
                        break;
                }
            }
            else
            {
                switch (health)
                {
                    case 9:
                        _friend1Animator.Play("Fr_LeftLimbGrowsBack");
                        break;
                    case 8:
                        _friend1Animator.Play("Fr_RightLimbGrowsBack");
                        break;
                    case 7:
                        _friend1Animator.Play("Fr_HeadGrowsBack");
                        break;
                    case 6:
                        _friend2Animator.Play("Fr_LeftLimbGrowsBack");
                        break;
                    case 5:
                        _friend2Animator.Play("Fr_RightLimbGrowsBack");
                        break;
                    case 4:
                        _friend2Animator.Play("Fr_HeadGrowsBack");
                        break;
                    case 3:
                        _playerArmLeftAnimator.Play("P_GrowLimbLeft");
                        break;
                    case 2:
                        _playerArmRightAnimator.Play("P_GrowLimbRight");
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Spawns a copy so the serialized particle system stays in place, aligns it to the
        /// location, and destroys the copy 5 seconds after its main duration. Example: a 2 second
        /// system lives 7 seconds.
        /// </summary>
        private void PlayParticleAtLocation(ParticleSystem particleSystem, Transform location)
        {
            ParticleSystem particle = Instantiate(particleSystem);
            particle.transform.SetPositionAndRotation(location.position, location.rotation);
            particle.Play();
            Destroy(particle.gameObject, particle.main.duration + 5f);
        }

        /// <summary>
        /// Devil cards whose rule card is not on the table. PlayCard uses the count to decide
        /// whether the devil thinks first.
        /// </summary>
        private List<CardGameobject> GetDevilCardsInHand()
        {
            List<CardGameobject> cardsInHand = new List<CardGameobject>();
            foreach (CardGameobject card in _devilRPSCards)
            {
                if (!card.RPSCard.OnTable)
                {
                    cardsInHand.Add(card);
                }
            }
            return cardsInHand;
        }

        /// <summary>
        /// Counterpart that returns the devil cards currently on the table.
        /// </summary>
        private List<CardGameobject> GetDevilCardsOnTable()
        {
            List<CardGameobject> cardsOnTable = new List<CardGameobject>();
            foreach (CardGameobject card in _devilRPSCards)
            {
                if (card.RPSCard.OnTable)
                {
                    cardsOnTable.Add(card);
                }
            }
            return cardsOnTable;
        }

        /// <summary>
        /// Same filter, applied to the player's cards.
        /// </summary>
        private List<CardGameobject> GetPCCardsInHand()
        {
            List<CardGameobject> cardsInHand = new List<CardGameobject>();
            foreach (CardGameobject card in _pcRPSCards)
            {
                if (!card.RPSCard.OnTable)
                {
                    cardsInHand.Add(card);
                }
            }
            return cardsInHand;
        }

        /// <summary>
        /// Linear search by reference. Indexes 0 to 5 check the player's array and 6 to 11 check
        /// the devil's at i - 6, so each array needs at least six entries. Returns null when no
        /// scene card holds the given rule card.
        /// </summary>
        private CardGameobject GetCardGameobjectFromRPSCard(RPSCard rPSCard)
        {
            for (int i = 0; i < 12; i++)
            {
                if (i < 6)
                {
                    if(_pcRPSCards[i].RPSCard == rPSCard)
                    {
                        return _pcRPSCards[i];
                    }
                }
                else
                {
                    if(_devilRPSCards[i-6].RPSCard == rPSCard)
                    {
                        return _devilRPSCards[i-6];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Finishes a won game. It stops Update, adds the round counters to the save file and
        /// writes it, clears both special hands, and returns all cards so the next StartGame has
        /// full hands. Then it switches to the cutscene camera and raises GameFinished.
        /// </summary>
        private void EndGame()
        {
            _gameInProgress = false;

            // Save stuffs
            GameManager.SaveFile.GamesPlayed++;
            GameManager.SaveFile.HowManyTimesHaveFriendsDiedInTotal += _deadFriendsThisRound;

            // Added to the running total, and also stored alone as the last game's count.
            GameManager.SaveFile.HowManyLimbsHasThePlayerLostInTotal += _lostLimbsThisRound;
            GameManager.SaveFile.HowManyLimbsHasThePlayerLostLastGame = _lostLimbsThisRound;
            GameManager.SaveFile.SaveSave();

            foreach(CardGameobject specialCard in _pCSpecialCards)
            {
                specialCard.Vanish();
            }
            foreach (CardGameobject specialCard in _devilSpecialCards)
            {
                specialCard.Vanish();
            }
            _pCSpecialCards.Clear();
            _devilSpecialCards.Clear();
            // The last round's cards are put aside here, as their own event is queued after this
            // one. All discarded cards are then pulled back into the hands, so the next StartGame
            // begins with full hands.
            _pCDiscardedCards.PutCardToSide(_lastPlayedPCCard);
            _devilDiscardedCards.PutCardToSide(_lastPlayedDevilCard);
            MakeCardsLookNormal();
            _pCDiscardedCards.RecoverAllCards(_pcHand);
            _devilDiscardedCards.RecoverAllCards(_devilHand);

            _cameraControl.SetCameraMode(CameraMode.Cutscene);
            GameFinished?.Invoke();
        }

        /// <summary>
        /// Ends a lost game. It stops Update, so queued steps stay unplayed, then runs the death
        /// cutscene. Unlike EndGame it writes no save data and leaves hands and discards as they
        /// are.
        /// </summary>
        private void PCDeath()
        {
            _gameInProgress = false;

            StartCoroutine(IEPCDeath());
        }

        /// <summary>
        /// Plays the helmet animation, then the blood effect after 2 seconds, then the death screen
        /// after 2 more. These are real seconds, not scaled by _speedMultiplier.
        /// </summary>
        private IEnumerator IEPCDeath()
        {
            _cameraControl.SetCameraMode(CameraMode.Cutscene);
            _playerHelmetAnimator.Play("PlayerHelmetLowering");
            yield return new WaitForSeconds(2f);
            GameManager.CameraEffects.BloodDrip();
            yield return new WaitForSeconds(2f);
            GameManager.ShowDeathScreen();
        }

        /// <summary>
        /// One queued presentation step. As a struct it is copied into the list, while the lists
        /// inside it are shared references. Fields left unset keep their defaults: EventType
        /// becomes Animation, Delay 0 and Card null.
        /// </summary>
        private struct GameEvent
        {
            /// <summary>
            /// Owner of a drawn special card. Other steps read ownership from Card.OwnerIsDevil
            /// instead.
            /// </summary>
            public bool IsDevil;
            public EventType EventType;
            public CameraMode WantedCameraMode;
            public List<(GameAnimation, bool)> AnimationsToPlay;
            public CardGameobject Card;
            public SpecialCard SpecialCard;
            /// <summary>
            /// Wait after this step before the next one, in seconds scaled by _speedMultiplier. For
            /// SpecialCardPlayed it is also the flight duration.
            /// </summary>
            public float Delay;
            public List<(ParticleSystem, Transform)> ParticlesToPlay;
        }
        /// <summary>
        /// The action a queued step performs in Update. Animation has no case there, so such steps
        /// only play their animations and particles.
        /// </summary>
        private enum EventType
        {
            Animation,
            PlayCard,
            DiscardCard,
            RecoverCard,
            TransmuteCard,
            SpecialCardDrawn,
            SpecialCardPlayed,
            SpecialCardEffect,
            SpecialInput,
            RecoverAllCards,
            PutCardToSide,
            EndGame,
            PCDeath
        }
        /// <summary>
        /// Input gate. CardPlaying accepts card clicks and pause keys, SpecialInput sends RPS
        /// clicks to the open prompt, and Blocked ignores clicks while the queue plays.
        /// </summary>
        public enum GamePhase
        {
            Blocked,
            CardPlaying,
            SpecialInput
        }
    }
}
