/*
 * Holds the rules of a rock-paper-scissors duel between the player and the devil. It reports every
 * change through events, so view code can animate it. Call StartGame first, then play rounds with
 * PlayCards. PlaySpecialCard either sets a modifier that lasts for the next round or asks for
 * input. While input is awaited, both play methods are blocked until SetSpecialInputResult
 * arrives. Each card's OnTable flag is the hand state. Once a hand empties, all cards return and
 * each side draws two special cards. The game ends when a side's health reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class CardGameLogic
    {
        /// <summary>
        /// Starting health outside the tutorial, and the cap for healing.
        /// </summary>
        private const int MAX_HEALTH = 9;
        public delegate void PlayerEvent(bool isDevil);
        public delegate void RPSCardEvent(RPSCard card);
        public delegate void RPSCardTransmutedEvent(RPSCard card, RPS newType);
        public delegate void SpecialCardEvent(bool isDevil, SpecialCard specialCard);

        /// <summary>
        /// Each side owns six cards, two of each type. The same objects are reused across rounds
        /// and games: OnTable marks played cards, and Type may be transmuted until restored.
        /// </summary>
        private RPSCard[] _pcRPSCards = new RPSCard[] {
            new(RPS.Rock),
            new (RPS.Rock),
            new (RPS.Paper),
            new (RPS.Paper),
            new (RPS.Scissors),
            new (RPS.Scissors),
        };
        private RPSCard[] _devilRPSCards = new RPSCard[] {
            new(RPS.Rock),
            new (RPS.Rock),
            new (RPS.Paper),
            new (RPS.Paper),
            new (RPS.Scissors),
            new (RPS.Scissors),
        };
        /// <summary>
        /// Stored by StartGame as the caller's list. Draws pick uniformly from it, so an entry
        /// listed twice is twice as likely.
        /// </summary>
        private List<SpecialCard> _allowedSpecialCards;
        private List<SpecialCard> _pcSpecialCards = new();
        private List<SpecialCard> _devilSpecialCards = new();
        
        /// <summary>
        /// Doubled by each MultiplyDamage and reset to 1 after every round. Two plays before one
        /// round give 4.
        /// </summary>
        private int _damageMultiplier = 1;
        private int _pcHealth;
        private int _devilHealth;
        private bool _gameInProgress;
        /// <summary>
        /// While set, PlayCards and PlaySpecialCard refuse to run. The owner and queued card say
        /// whose cards the awaited input refers to.
        /// </summary>
        private bool _requiringSpecialInput;
        private int[] _specialInput;
        private bool _specialInputOwnerIsDevil;
        private SpecialCard _specialCardInQueue;
        /// <summary>
        /// When set by Healing, the side that would lose health in the next round gains that much
        /// instead.
        /// </summary>
        private bool _damageHeals;

        public int DamageMultiplier { get => _damageMultiplier; }
        public int PCHealth {  get => _pcHealth; }
        public int DevilHealth { get => _devilHealth; }
        public RPSCard[] PCRPSCards { get => _pcRPSCards; }
        public RPSCard[] DevilRPSCards { get => _devilRPSCards; }

        public event System.Action RecoverCards;
        public event System.Action PutCardsToSide;
        public event System.Action CardsTied;
        public event PlayerEvent PlayerLostHealth;
        public event PlayerEvent PlayerGainedHealth;
        public event PlayerEvent PlayerWon;
        public event PlayerEvent PlayerBeatCard;
        public event SpecialCardEvent SpecialInputRequired;
        public event SpecialCardEvent SpecialCardPlayed;
        public event SpecialCardEvent PlayerGainedSpecialCard;
        

        public event RPSCardTransmutedEvent RPSCardTransmuted;
        public event RPSCardEvent RPSCardRecovered;
        public event RPSCardEvent RPSCardLost;

        /// <summary>
        /// Create a new instance of card game logic.
        /// </summary>
        /// <param name="pcCards">All the player's card types. This array doesn't change while the game is in progress.</param>
        /// <param name="devilCards">All the devil's card types. This array doesn't change while the game is in progress.</param>
        public CardGameLogic(out RPSCard[] pcCards, out RPSCard[] devilCards)
        {
            // Hands out the same array objects, so the caller can match its views to these exact
            // cards by reference.
            pcCards = _pcRPSCards;
            devilCards = _devilRPSCards;
        }

        private void FinishRound()
        {
            // Modifiers last exactly one round.
            _damageMultiplier = 1;
            _damageHeals = false;
        }
        private bool IsInHand(RPSCard[] rPSCards, RPSCard cardInHand)
        {
            // A card already on the table is refused without logging. A card the side doesn't own
            // is refused with an error.
            if (cardInHand.OnTable)
            {
                return false;
            }
            foreach (RPSCard card in rPSCards) 
            { 
                if (card == cardInHand)
                {
                    return true;
                }
            }
            Debug.LogError("The player does not own that card!");
            return false;
        }
        /// <summary>
        /// Get a list of the cards the player has in their hand.
        /// </summary>
        public List<RPSCard> GetPlayerCardsInHand()
        {
            List<RPSCard> cards = new();
            foreach (RPSCard card in _pcRPSCards)
            {
                if (!card.OnTable)
                {
                    cards.Add(card);
                }
            }
            return cards;
        }
        /// <summary>
        /// Get a list of the cards the devil has in his hand.
        /// </summary>
        public List<RPSCard> GetDevilCardsInHand()
        {
            List<RPSCard> cards = new();
            foreach (RPSCard card in _devilRPSCards)
            {
                if (!card.OnTable)
                {
                    cards.Add(card);
                }
            }
            return cards;
        }

        private bool CheckIfEitherHasNoCards()
        {
            return GetPlayerCardsInHand().Count == 0 || GetDevilCardsInHand().Count == 0;
        }
        
        /// <summary>rock-paper-scissors, heh heh</summary>
        private bool? CardBeatsCard(RPSCard card, RPSCard comparedCard)
        {
            if (card.Type == comparedCard.Type)
                return null;
            
            return card.Type switch
            {
                RPS.Rock => comparedCard.Type == RPS.Scissors,
                RPS.Paper => comparedCard.Type == RPS.Rock,
                RPS.Scissors => comparedCard.Type == RPS.Paper,
                _ => false
            };
        }

        private void GivePlayerSpecialCard(bool isDevil)
        {
            // With no allowed special cards, nothing is given and no event fires.
            if (_allowedSpecialCards.Count == 0)
            {
                return;
            }

            SpecialCard card = _allowedSpecialCards[Random.Range(0, _allowedSpecialCards.Count)];
            if (isDevil)
            {
                _devilSpecialCards.Add(card);
            }
            else
            {
                _pcSpecialCards.Add(card);
            }

            PlayerGainedSpecialCard?.Invoke(isDevil, card);
        }
        private void AskForSpecialInput(bool isDevil, SpecialCard card)
        {
            // Remembers whose effect and which card it is, so SetSpecialInputResult can apply it
            // to the right side.
            _specialInputOwnerIsDevil = isDevil;
            _specialCardInQueue = card;
            _requiringSpecialInput = true;
            SpecialInputRequired.Invoke(isDevil, card);
        }

        public bool PlayCards(RPSCard pcCard, RPSCard devilCard)
        {
            // Any failed check returns false with nothing changed.
            if (!_gameInProgress)
            {
                Debug.LogError("Can't play cards when there isn't a game in progress!");
                return false;
            }
            if (_requiringSpecialInput)
            {
                Debug.LogError("Can't play cards when an effect is requiring input!");
                return false;
            }
            if (!IsInHand(_pcRPSCards, pcCard))
            {
                Debug.LogError($"The player character can't play the {pcCard.Type} card because they don't have it in their hand!");
                return false;
            }
            if (!IsInHand(_devilRPSCards, devilCard))
            {
                Debug.LogError($"The devil can't play the {devilCard.Type} card because he doesn't have it in his hand!");
                return false;
            }

            // Both cards leave their hands before the result is handled.
            pcCard.OnTable = true;
            devilCard.OnTable = true;

            // Check who won
            bool? result = CardBeatsCard(pcCard, devilCard);
            // The loser of the comparison takes the damage: true hurts the devil. With Healing
            // active, that same side is healed instead.
            if (result == true) 
            {
                // The player won
                PlayerBeatCard?.Invoke(false);
                if (!_damageHeals) {
                    PlayerDamaged(true);
                } else {
                    PlayerHealed(true);
                }
            }
            else if (result == false)
            {
                // The devil won
                PlayerBeatCard?.Invoke(true);
                if (!_damageHeals) {
                    PlayerDamaged(false);
                } else {
                    PlayerHealed(false);
                }
            }
            else
            {
                // The cards are tied
                CardsTied?.Invoke();
            }
            
            PutCardsToSide?.Invoke();

            // Runs after PutCardsToSide so listeners see the cards go aside before recovery. If
            // either hand is empty, both sides get every card back.
            if (CheckIfEitherHasNoCards())
            {
                ReturnCards();
            }
            
            // Resets the modifiers after the round is resolved, even when the round ended the
            // game.
            FinishRound();
            
            return true;
        }
        private void ReturnCards()
        {
            RecoverCards?.Invoke();
            // Restored cards return to their original type. RPSCardTransmuted fires with that
            // type, so views can update their icons.
            foreach (RPSCard card in _pcRPSCards)
            {
                card.OnTable = false;
                if (card.Restore()) {
                    RPSCardTransmuted?.Invoke(card, card.Type);
                }
            }
            foreach (RPSCard card in _devilRPSCards)
            {
                card.OnTable = false;
                if (card.Restore()) {
                    RPSCardTransmuted?.Invoke(card, card.Type);
                }
            }
            // Each refill gives both sides two random special cards.
            GivePlayerSpecialCard(false);
            GivePlayerSpecialCard(false);
            GivePlayerSpecialCard(true);
            GivePlayerSpecialCard(true);
        }

        private void PlayerDamaged(bool isDevil)
        {
            // Damage is clamped to the remaining health, so health never goes below zero. One
            // PlayerLostHealth fires per point lost.
            int damageAmount = Mathf.Min(_damageMultiplier, isDevil ? _devilHealth : _pcHealth);
            for (int i = 0; i < damageAmount; i++) {
                if (isDevil)
                {
                    _devilHealth--;
                }
                else
                {
                    _pcHealth--;
                }
                PlayerLostHealth?.Invoke(isDevil);
            }

            int health = isDevil ? _devilHealth : _pcHealth;
            // Example: multiplier 4 against health 3 deals 3 points, health reaches 0, and the
            // other side wins.
            if (health <= 0)
            {
                PlayerWon?.Invoke(!isDevil);
                _gameInProgress = false;
                return;
            }

            // A special card is granted only when the remaining health lands on a multiple of 3.
            // Example: dropping from 7 to 6 grants one. Dropping from 7 to 5 with multiplier 2
            // skips 6 and grants none.
            if (health % 3 == 0) {
                GivePlayerSpecialCard(isDevil);
            }
        }

        private void PlayerHealed(bool isDevil) {
            // Capped at MAX_HEALTH no matter the game type. Healing never gives a special card or
            // ends the game.
            int healAmount = Mathf.Min(_damageMultiplier, MAX_HEALTH - (isDevil ? _devilHealth : _pcHealth));
            for (int i = 0; i < healAmount; i++) {
                if (isDevil)
                {
                    _devilHealth++;
                }
                else
                {
                    _pcHealth++;
                }
                PlayerGainedHealth?.Invoke(isDevil);
            }
        }

        /// <summary>
        /// The card is taken out of the owner's list, so each card is played once.
        /// </summary>
        public bool PlaySpecialCard(bool isDevil, SpecialCard card)
        {
            if (!_gameInProgress)
            {
                Debug.LogError("Can't play cards when there isn't a game in progress!");
                return false;
            }

            if (_requiringSpecialInput)
            {
                Debug.LogError("Can't play special cards when an effect is requiring input!");
                return false;
            }

            bool hasCard = false;
            foreach (SpecialCard specialCard in isDevil ? _devilSpecialCards : _pcSpecialCards)
            {
                if (specialCard == card)
                {
                    hasCard = true;
                }
            }
            if (!hasCard)
            {
                Debug.LogError("Can't play a special card you don't own!");
                return false;
            }
            (isDevil ? _devilSpecialCards : _pcSpecialCards).Remove(card);
            
            // Fires before the effect, so listeners see the play before its consequences.
            SpecialCardPlayed?.Invoke(isDevil, card);

            switch (card)
            {
                case SpecialCard.MultiplyDamage:
                    _damageMultiplier *= 2;
                    break;
                case SpecialCard.Healing:
                    _damageHeals = true;
                    break;
                case SpecialCard.RemoveOpponentCard:
                    // The removed card is marked OnTable, like a played card. If this empties a
                    // hand, all cards return at once.
                    List<RPSCard> cards = (isDevil ? GetPlayerCardsInHand() : GetDevilCardsInHand());
                    RPSCard cardToRemove = cards[Random.Range(0, cards.Count)];
                    cardToRemove.OnTable = true;
                    RPSCardLost?.Invoke(cardToRemove);
                    if (CheckIfEitherHasNoCards())
                    {
                        ReturnCards();
                    }
                    break;
                case SpecialCard.RecoverCard:
                    // A full hand of six leaves nothing to recover, so the card is used up without
                    // asking for input.
                    if ((isDevil ? GetDevilCardsInHand() : GetPlayerCardsInHand()).Count < 6)
                    {
                        AskForSpecialInput(isDevil, card);
                    }
                    break;
                case SpecialCard.Transmutation:
                case SpecialCard.Cheese:
                    AskForSpecialInput(isDevil, card);
                    break;
            }

            return true;
        }

        /// <summary>
        /// The expected result layout depends on the queued card. Transmutation takes [index,
        /// type], RecoverCard takes [index] and Cheese takes [winner]. Indexes point into the
        /// owner's full six-card array. Other queued cards ignore the result, and the block is
        /// cleared either way.
        /// </summary>
        public bool SetSpecialInputResult(int[] result)
        {
            if (!_gameInProgress)
            {
                Debug.LogError("There is no game in progress!");
                return false;
            }
            if (!_requiringSpecialInput)
            {
                Debug.LogError("No special input is required currently!");
                return false;
            }

            switch (_specialCardInQueue)
            {
                case SpecialCard.Transmutation:
                    SCTransmutation(result[0], result[1]);
                    break;
                case SpecialCard.RecoverCard:
                    SCRecoverCard(result[0]);
                    break;
                case SpecialCard.Cheese:
                    SCCheese(result[0]);
                    break;
            }

            // Cleared only after the effect runs. If SCTransmutation throws, input is still
            // awaited.
            _requiringSpecialInput = false;

            return true;
        }

        private void SCCheese(int winner)
        {
            // 1 gives the devil the two cards, and any other value gives them to the player,
            // whoever played Cheese.
            bool isDevil = winner == 1;
            GivePlayerSpecialCard(isDevil);
            GivePlayerSpecialCard(isDevil);
        }
        private void SCRecoverCard(int index)
        {
            RPSCard card = _specialInputOwnerIsDevil ? _devilRPSCards[index] : _pcRPSCards[index];
            // Sets OnTable to false whatever the card's current state.
            card.OnTable = false;
            RPSCardRecovered?.Invoke(card);
        }
        private void SCTransmutation(int index, int type)
        {
            RPSCard card = _specialInputOwnerIsDevil ? _devilRPSCards[index] : _pcRPSCards[index];
            if (card.OnTable)
            {
                throw new System.InvalidOperationException("Can't transmute cards not in hand!");
            }
            // The new type lasts until the next card return or StartGame restores it.
            card.Type = (RPS)type;
            RPSCardTransmuted?.Invoke(card, (RPS)type);
        }

        /// <summary>
        /// Start the card game.
        /// </summary>
        public bool StartGame(GameType gameType, List<SpecialCard> allowedCards)
        {
            if (_gameInProgress)
            {
                Debug.LogError("Cannot start a new game while the previous one is still in progress!");
                return false;
            }
            if (gameType == GameType.Tutorial)
            {
                _pcHealth = 3;
                _devilHealth = 3;
            }
            else
            {
                _pcHealth = MAX_HEALTH;
                _devilHealth = MAX_HEALTH;
            }
            // Stores the caller's list by reference, so later changes to it affect later draws.
            _allowedSpecialCards = allowedCards;

            // Nothing of the last game carries over: cards in hand as dealt, no special cards, no
            // effect waiting for a round.
            foreach (RPSCard[] cards in new[] { _pcRPSCards, _devilRPSCards })
            {
                foreach (RPSCard card in cards)
                {
                    card.OnTable = false;
                    if (card.Restore()) {
                        RPSCardTransmuted?.Invoke(card, card.Type);
                    }
                }
            }
            _pcSpecialCards.Clear();
            _devilSpecialCards.Clear();
            FinishRound();

            // Each side opens the game with three random special cards.
            _gameInProgress = true;
            GivePlayerSpecialCard(false);
            GivePlayerSpecialCard(false);
            GivePlayerSpecialCard(false);
            GivePlayerSpecialCard(true);
            GivePlayerSpecialCard(true);
            GivePlayerSpecialCard(true);
            return true;
        }
    }
}
