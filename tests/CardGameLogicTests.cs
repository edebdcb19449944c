/*
 * Exercises CardGameLogic only through its public calls and events, asserting both the state after
 * each move and the exact order of the events raised. The constructor wires every event once;
 * Start fills the pool, starts a game and empties the log, so each test records only the moves it
 * makes. Round and Hit choose cards by the outcome wanted rather than by position. Grant spends a
 * Cheese card to hand a side two cards of any kind by changing the pool's contents in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CwtD.Tests
{
    // Every event goes into _log as "kind:side[:card]" so tests can check order. Special cards come
    // from a pool holding one kind, so the random pick is always that kind.
    public class CardGameLogicTests
    {
        /// <summary>
        /// Both out arguments of the constructor are discarded; the tests reach the cards through
        /// PCRPSCards and DevilRPSCards.
        /// </summary>
        private readonly CardGameLogic _game = new(out _, out _);
        /// <summary>
        /// Tests refill this same list mid-game to decide what the next draws give.
        /// </summary>
        private readonly List<SpecialCard> _pool = new();
        private readonly List<string> _log = new();
        /// <summary>
        /// Holds the card objects from the transmute, recover and remove events in arrival order,
        /// so tests can check by reference which card an event was about.
        /// </summary>
        private readonly List<RPSCard> _cardEvents = new();

        public CardGameLogicTests()
        {
            _game.PlayerBeatCard += d => _log.Add("beat:" + Who(d));
            _game.CardsTied += () => _log.Add("tie");
            _game.PlayerLostHealth += d => _log.Add("lost:" + Who(d));
            _game.PlayerGainedHealth += d => _log.Add("healed:" + Who(d));
            _game.PlayerWon += d => _log.Add("won:" + Who(d));
            _game.PutCardsToSide += () => _log.Add("side");
            _game.RecoverCards += () => _log.Add("recover");
            _game.PlayerGainedSpecialCard += (d, c) => _log.Add($"card:{Who(d)}:{c}");
            _game.SpecialInputRequired += (d, c) => _log.Add($"input:{Who(d)}:{c}");
            _game.SpecialCardPlayed += (d, c) => _log.Add($"played:{Who(d)}:{c}");
            _game.RPSCardTransmuted += (c, t) => { _log.Add($"transmuted:{t}"); _cardEvents.Add(c); };
            _game.RPSCardRecovered += c => { _log.Add("recovered"); _cardEvents.Add(c); };
            _game.RPSCardLost += c => { _log.Add("removed"); _cardEvents.Add(c); };
        }

        /// <summary>
        /// The events pass a bool that is true for the devil; this turns it into the side name used
        /// in the log.
        /// </summary>
        private static string Who(bool isDevil) => isDevil ? "devil" : "pc";
        /// <summary>
        /// Counts by prefix, so "card:pc" counts every special card the pc gained whatever its
        /// kind, and "lost:devil" counts points lost, since each point is its own event.
        /// </summary>
        private int Count(string prefix) => _log.Count(e => e.StartsWith(prefix));
        private int Health(bool isDevil) => isDevil ? _game.DevilHealth : _game.PCHealth;
        private RPSCard[] Cards(bool isDevil) => isDevil ? _game.DevilRPSCards : _game.PCRPSCards;
        private List<RPSCard> Hand(bool isDevil) => isDevil ? _game.GetDevilCardsInHand() : _game.GetPlayerCardsInHand();
        /// <summary>
        /// First throws if no card of that type is left in hand, which fails the test.
        /// </summary>
        private static RPSCard InHand(RPSCard[] cards, RPS type) => cards.First(c => !c.OnTable && c.Type == type);
        /// <summary>
        /// devilLoses is passed as pcWins, so Hit(true) means the pc wins; Hit never asks for a
        /// tie.
        /// </summary>
        private void Hit(bool devilLoses) => Round(devilLoses);

        private void Start(GameType type, params SpecialCard[] pool)
        {
            // AddRange keeps the list object that StartGame receives; a Start with no cards leaves
            // the pool empty.
            _pool.AddRange(pool);
            Assert.True(_game.StartGame(type, _pool));
            // StartGame itself raises card events for the dealt special cards, so the log is
            // emptied to leave only the moves under test.
            _log.Clear();
        }

        /// <summary>Plays a pair from the hands with this outcome: true = pc wins, false = devil wins, null = tie.</summary>
        private void Round(bool? pcWins)
        {
            foreach (RPSCard pc in _game.GetPlayerCardsInHand())
                foreach (RPSCard devil in _game.GetDevilCardsInHand())
                    if ((pc.Type == devil.Type ? null : (int)devil.Type == ((int)pc.Type + 2) % 3) == pcWins)
                    { Assert.True(_game.PlayCards(pc, devil)); return; }
            // This is reached only when the current hands hold no pair with that outcome, for
            // example a win asked for when both sides hold only one type.
            Assert.Fail("no pair in hand with that outcome");
        }

        /// <summary>
        /// Plays the first card of each hand whatever the result, for tests that only need the
        /// hands to run down.
        /// </summary>
        private void PlayFirstCards() => Assert.True(_game.PlayCards(_game.GetPlayerCardsInHand()[0], _game.GetDevilCardsInHand()[0]));

        private void PlaySpecial(bool isDevil, SpecialCard card, int times = 1)
        { for (int i = 0; i < times; i++) Assert.True(_game.PlaySpecialCard(isDevil, card)); }

        /// <summary>Wins two cards of a kind with a Cheese card (the pool starts as Cheese and is kept by reference).</summary>
        private void Grant(bool isDevil, SpecialCard kind)
        {
            _pool.Clear(); _pool.Add(kind);
            PlaySpecial(isDevil, SpecialCard.Cheese);
            // Input 0 makes the pc the contest winner and 1 the devil, so the side chosen gets two
            // cards of kind.
            Assert.True(_game.SetSpecialInputResult(new[] { isDevil ? 1 : 0 }));
        }

        // ---- Judging rock / paper / scissors ----

        [Theory]
        [InlineData(RPS.Rock, RPS.Scissors, "beat:pc", 9, 8), InlineData(RPS.Paper, RPS.Rock, "beat:pc", 9, 8)]
        [InlineData(RPS.Scissors, RPS.Paper, "beat:pc", 9, 8), InlineData(RPS.Scissors, RPS.Rock, "beat:devil", 8, 9)]
        [InlineData(RPS.Rock, RPS.Paper, "beat:devil", 8, 9), InlineData(RPS.Paper, RPS.Scissors, "beat:devil", 8, 9)]
        [InlineData(RPS.Rock, RPS.Rock, "tie", 9, 9), InlineData(RPS.Paper, RPS.Paper, "tie", 9, 9)]
        [InlineData(RPS.Scissors, RPS.Scissors, "tie", 9, 9)]
        public void PlayCards_JudgesWhoBeatsWhom(RPS pc, RPS devil, string verdict, int pcHealth, int devilHealth)
        {
            Start(GameType.Normal);
            RPSCard pcCard = InHand(_game.PCRPSCards, pc), devilCard = InHand(_game.DevilRPSCards, devil);
            Assert.True(_game.PlayCards(pcCard, devilCard));
            // The verdict is the first event and side is the last, for wins and ties alike.
            Assert.Equal(verdict, _log[0]);
            Assert.Equal("side", _log.Last());
            Assert.True(pcCard.OnTable && devilCard.OnTable);
            // Both played cards leave the six-card hands, which drop to five each.
            Assert.Equal((5, 5), (_game.GetPlayerCardsInHand().Count, _game.GetDevilCardsInHand().Count));
            // Only a loss costs a point from the starting 9; a tie leaves both sides at 9.
            Assert.Equal((pcHealth, devilHealth), (_game.PCHealth, _game.DevilHealth));
        }

        // ---- Damage, healing and the multiplier ----

        [Theory, InlineData(0, 8), InlineData(1, 7), InlineData(2, 5), InlineData(3, 1)]
        public void MultiplyDamage_DoublesTheNextRoundsDamage_AndStacks(int multiplyCards, int devilHealth)
        {
            Start(GameType.Normal, SpecialCard.MultiplyDamage);
            // Up to three cards can be played, which is the number the pc is dealt at the start.
            PlaySpecial(false, SpecialCard.MultiplyDamage, multiplyCards);
            // Each card doubles the multiplier: three cards give 1 << 3 = 8, so the devil drops
            // from 9 to 1.
            Assert.Equal(1 << multiplyCards, _game.DamageMultiplier);
            Hit(devilLoses: true);
            Assert.Equal(devilHealth, _game.DevilHealth);
            Assert.Equal(9 - devilHealth, Count("lost:devil")); // one event per point
            Assert.Equal(9, _game.PCHealth);
            // The multiplier returns to 1 after the round, so the next hit costs one point.
            Assert.Equal(1, _game.DamageMultiplier);
            Hit(devilLoses: true);
            Assert.Equal(devilHealth - 1, _game.DevilHealth);
        }

        [Fact]
        public void MultiplyDamage_IsUsedUpByATiedRound()
        {
            Start(GameType.Normal, SpecialCard.MultiplyDamage);
            // The devil plays the card here, but the tie still spends it.
            PlaySpecial(true, SpecialCard.MultiplyDamage);
            Round(null);
            Assert.Equal(1, _game.DamageMultiplier);
            Hit(devilLoses: false);
            // A devil win after that takes one point: 9 → 8.
            Assert.Equal(8, _game.PCHealth);
        }

        [Theory, InlineData(true), InlineData(false)]
        public void Damage_IsCappedAtZeroHealth(bool devilLoses)
        {
            Start(GameType.Tutorial, SpecialCard.MultiplyDamage);
            PlaySpecial(!devilLoses, SpecialCard.MultiplyDamage, 2); // x4 against 3 health
            Hit(devilLoses);
            // Health stops at 0 rather than going below, with one lost event per point actually
            // lost, and the winner is declared once.
            Assert.Equal((0, 3), (Health(devilLoses), Health(!devilLoses)));
            Assert.Equal(3, Count("lost:" + Who(devilLoses)));
            Assert.Equal(1, Count("won:" + Who(!devilLoses)));
        }

        [Theory, InlineData(true), InlineData(false)]
        public void Healing_MakesTheLoserGainHealth_CappedAtNine_ForOneRound(bool devilLoses)
        {
            Start(GameType.Normal, SpecialCard.Healing);
            Hit(devilLoses);
            // The loser of the first round, now at 8, plays Healing.
            PlaySpecial(devilLoses, SpecialCard.Healing);
            _log.Clear();
            // Healing turns the loser's next damage into gain, 8 → 9, so the log shows healed
            // where lost would be.
            Hit(devilLoses);
            Assert.Equal(9, Health(devilLoses));
            Assert.Equal(new[] { "beat:" + Who(!devilLoses), "healed:" + Who(devilLoses), "side" }, _log);
            PlaySpecial(devilLoses, SpecialCard.Healing);
            _log.Clear();
            Hit(devilLoses); // already at 9
            // At the cap of 9 there is nothing to gain, so neither healed nor lost is raised.
            Assert.Equal(9, Health(devilLoses));
            Assert.Equal(0, Count("healed:") + Count("lost:"));
            Hit(devilLoses); // healing is over
            // The card covered one round only, so this loss costs a point again.
            Assert.Equal((8, 9), (Health(devilLoses), Health(!devilLoses)));
        }

        [Fact]
        public void Healing_IsMultiplied_AndCappedAtNineEvenInTheTutorial()
        {
            Start(GameType.Tutorial, SpecialCard.Cheese);
            // The three Grants spend the pc's three starting Cheese cards and leave it with two
            // Healing and four MultiplyDamage cards.
            foreach (var kind in new[] { SpecialCard.Healing, SpecialCard.MultiplyDamage, SpecialCard.MultiplyDamage }) Grant(false, kind);
            _log.Clear();
            PlaySpecial(false, SpecialCard.Healing);
            PlaySpecial(false, SpecialCard.MultiplyDamage);
            Hit(devilLoses: false);
            // Healing under x2 raises the pc by 2, from the tutorial's 3 to 5, with one healed
            // event per point.
            Assert.Equal(5, _game.PCHealth);
            Assert.Equal(2, Count("healed:pc"));
            PlaySpecial(false, SpecialCard.Healing);
            PlaySpecial(false, SpecialCard.MultiplyDamage, 3); // x8 from 5
            Hit(devilLoses: false);
            // Eight points from 5 would reach 13; the cap of 9, above the tutorial's starting 3,
            // lets only four more through, for six healed events in all.
            Assert.Equal(9, _game.PCHealth);
            Assert.Equal(6, Count("healed:pc"));
            Assert.Equal(0, Count("card:")); // healing never gives a special card
        }

        // ---- The winner ----

        [Theory, InlineData(true), InlineData(false)]
        public void LastHit_DeclaresTheOtherSideWinner_AndEndsTheGame_SoANewOneCanStart(bool devilLoses)
        {
            Start(GameType.Tutorial, SpecialCard.MultiplyDamage);
            // Tutorial health is 3, so two hits leave the loser at 1 with no winner yet.
            Hit(devilLoses);
            Hit(devilLoses);
            Assert.Equal(0, Count("won:"));
            Assert.False(_game.StartGame(GameType.Normal, _pool)); // refused while the game runs
            Assert.Equal(1, Health(devilLoses));
            _log.Clear();
            Hit(devilLoses);
            // No special card for landing on 0, though it is a multiple of 3.
            Assert.Equal(new[] { "beat:" + Who(!devilLoses), "lost:" + Who(devilLoses), "won:" + Who(!devilLoses), "side" }, _log);
            Assert.Equal(0, Health(devilLoses));
            // Once a side has won, plays of either kind are refused.
            Assert.False(_game.PlayCards(_game.GetPlayerCardsInHand()[0], _game.GetDevilCardsInHand()[0]));
            Assert.False(_game.PlaySpecialCard(false, SpecialCard.MultiplyDamage));
            // Changing the pool in place makes the new game deal Healing, so old and new special
            // cards can be told apart.
            _pool[0] = SpecialCard.Healing;
            Assert.True(_game.StartGame(GameType.Normal, _pool));
            // Nothing of the last game stays: full hands, and only the new game's special cards.
            Assert.Equal((6, 6), (_game.GetPlayerCardsInHand().Count, _game.GetDevilCardsInHand().Count));
            // The pc never played its three MultiplyDamage cards from the last game, and the new
            // game does not keep them.
            Assert.False(_game.PlaySpecialCard(false, SpecialCard.MultiplyDamage));
            Assert.True(_game.PlaySpecialCard(false, SpecialCard.Healing));
        }

        // ---- Special cards given out ----

        [Theory, InlineData(GameType.Normal, 9), InlineData(GameType.Gnome, 9), InlineData(GameType.Tutorial, 3)]
        public void StartGame_SetsHealthByGameType_AndGivesThreeSpecialCardsEach(GameType type, int health)
        {
            // The pool is filled directly instead of through Start, so the log keeps the cards
            // dealt by StartGame.
            _pool.Add(SpecialCard.Healing);
            Assert.True(_game.StartGame(type, _pool));
            Assert.Equal((health, health), (_game.PCHealth, _game.DevilHealth));
            // Each side gets three Healing cards, the only kind in the pool.
            Assert.Equal((3, 3), (Count("card:pc:Healing"), Count("card:devil:Healing")));
        }

        [Theory]
        [InlineData(true, 0, 0, 8, false), InlineData(true, 2, 0, 6, true)]
        [InlineData(true, 1, 1, 6, true)]  // 8 -> 6
        [InlineData(true, 2, 1, 5, false)] // 7 -> 5 passes over 6
        [InlineData(true, 2, 2, 3, true), InlineData(false, 2, 0, 6, true)]
        public void LandingOnAMultipleOfThree_GivesTheLoserOneSpecialCard(bool devilLoses, int plainHits, int multiplyCards, int health, bool expectCard)
        {
            Start(GameType.Normal, SpecialCard.MultiplyDamage);
            for (int i = 0; i < plainHits; i++) Hit(devilLoses);
            // The winner plays the multipliers, so the loser's card count depends only on where
            // its health lands.
            PlaySpecial(!devilLoses, SpecialCard.MultiplyDamage, multiplyCards);
            _log.Clear();
            // From 7, x4 passes 6 and lands on 3, which still gives exactly one card: only the
            // health after the hit is checked.
            Hit(devilLoses);
            Assert.Equal(health, Health(devilLoses));
            Assert.Equal(expectCard ? 1 : 0, Count("card:" + Who(devilLoses)));
            Assert.Equal(0, Count("card:" + Who(!devilLoses)));
        }

        [Theory, InlineData(null, 2, 2), InlineData(false, 4, 2)]
        [InlineData(true, 2, 4)] // devil 9 -> 3 also lands on 6 and 3
        public void EmptyHands_AreReturned_WithTwoSpecialCardsEach(bool? pcWins, int pcCards, int devilCards)
        {
            Start(GameType.Normal, SpecialCard.Healing);
            // Five rounds leave one card in each hand, and no return happens yet.
            for (int i = 0; i < 5; i++) Round(pcWins);
            Assert.Equal(0, Count("recover"));
            Round(pcWins);
            // The return comes right after the sixth round's side event.
            int recover = _log.IndexOf("recover");
            Assert.Equal(_log.LastIndexOf("side") + 1, recover);
            // Exactly four card events follow recover, pc first, so any card for landing on 3 in
            // the sixth round is raised before it.
            Assert.Equal(new[] { "card:pc:Healing", "card:pc:Healing", "card:devil:Healing", "card:devil:Healing" }, _log.Skip(recover + 1));
            // When the devil wins every round, the pc goes from 9 to 3 and gets a card at 6 and at
            // 3, plus the two from the return, for 4.
            Assert.Equal((pcCards, devilCards), (Count("card:pc"), Count("card:devil")));
            Assert.Equal((6, 6), (_game.GetPlayerCardsInHand().Count, _game.GetDevilCardsInHand().Count));
        }

        // ---- Special card effects and their input ----

        [Theory, InlineData(false), InlineData(true)]
        public void Transmutation_AsksForInput_ThenChangesTheOwnersCardByIndex(bool isDevil)
        {
            Start(GameType.Normal, SpecialCard.Transmutation);
            PlaySpecial(isDevil, SpecialCard.Transmutation);
            Assert.Equal(new[] { $"played:{Who(isDevil)}:Transmutation", $"input:{Who(isDevil)}:Transmutation" }, _log);
            Assert.False(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[0]));
            // The input is the index into the owner's six cards followed by the new type as an
            // int: card 1, first Rock, becomes Paper and keeps Rock as its original type.
            Assert.True(_game.SetSpecialInputResult(new[] { 1, (int)RPS.Paper }));
            Assert.Equal((RPS.Paper, RPS.Rock), (Cards(isDevil)[1].Type, Cards(isDevil)[1].OriginalType));
            // The other side's card at the same index is untouched.
            Assert.Equal(RPS.Rock, Cards(!isDevil)[1].Type);
            Assert.Equal("transmuted:Paper", _log.Last());
            Assert.Same(Cards(isDevil)[1], _cardEvents.Single());
            // The answer ends the pending input, so plays are accepted again.
            Assert.True(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[0]));
        }

        [Fact]
        public void TransmutedCard_IsJudgedByItsNewType_AndRestoredWhenHandsReturn()
        {
            Start(GameType.Normal, SpecialCard.Transmutation);
            RPSCard rock = _game.PCRPSCards[0];
            PlaySpecial(false, SpecialCard.Transmutation);
            // The pc's first card, a Rock, becomes Scissors.
            Assert.True(_game.SetSpecialInputResult(new[] { 0, (int)RPS.Scissors }));
            _log.Clear();
            Assert.True(_game.PlayCards(rock, InHand(_game.DevilRPSCards, RPS.Paper)));
            // As Scissors it beats Paper, so the pc wins.
            Assert.Equal("beat:pc", _log[0]);
            // Five more plays empty both hands and return them, which restores the card to Rock
            // and raises a second transmuted event after recover.
            for (int i = 0; i < 5; i++) PlayFirstCards();
            Assert.Equal(RPS.Rock, rock.Type);
            Assert.True(_log.IndexOf("transmuted:Rock") > _log.IndexOf("recover"));
            // The restore event carries the same card object.
            Assert.Same(rock, _cardEvents.Last());
        }

        [Fact]
        public void Transmutation_OfACardOnTheTable_Throws_AndInputStaysPending()
        {
            Start(GameType.Normal, SpecialCard.Transmutation);
            Assert.True(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[0]));
            PlaySpecial(false, SpecialCard.Transmutation);
            // Index 0 is on the table, so the answer throws and the card stays Rock.
            Assert.Throws<InvalidOperationException>(() => _game.SetSpecialInputResult(new[] { 0, (int)RPS.Paper }));
            Assert.Equal(RPS.Rock, _game.PCRPSCards[0].Type);
            // The input is still pending after the throw, so plays stay refused until a valid
            // index is given.
            Assert.False(_game.PlayCards(_game.PCRPSCards[1], _game.DevilRPSCards[1]));
            Assert.True(_game.SetSpecialInputResult(new[] { 1, (int)RPS.Paper }));
        }

        [Fact]
        public void RecoverCard_WithAFullHand_HasNoEffect_AndAsksNothing()
        {
            Start(GameType.Normal, SpecialCard.RecoverCard);
            PlaySpecial(false, SpecialCard.RecoverCard);
            // Only the played event appears: with nothing to recover, no input is asked for.
            Assert.Equal(new[] { "played:pc:RecoverCard" }, _log);
            // No input is pending, so an answer is refused.
            Assert.False(_game.SetSpecialInputResult(new[] { 0 }));
            Assert.True(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[0]));
        }

        [Theory, InlineData(false), InlineData(true)]
        public void RecoverCard_ReturnsTheOwnersCardByIndexIntoAllSixCards(bool isDevil)
        {
            Start(GameType.Normal, SpecialCard.RecoverCard);
            Assert.True(_game.PlayCards(_game.PCRPSCards[2], _game.DevilRPSCards[2])); // paper tie
            PlaySpecial(isDevil, SpecialCard.RecoverCard);
            Assert.Equal($"input:{Who(isDevil)}:RecoverCard", _log.Last());
            // Index 2 counts all six of the owner's cards, so the card just played at index 2
            // comes back.
            Assert.True(_game.SetSpecialInputResult(new[] { 2 }));
            Assert.False(Cards(isDevil)[2].OnTable);
            Assert.Equal(6, Hand(isDevil).Count);
            // The other side's card at that index stays on the table.
            Assert.True(Cards(!isDevil)[2].OnTable);
            Assert.Same(Cards(isDevil)[2], _cardEvents.Single());
            Assert.Equal("recovered", _log.Last());
        }

        [Theory, InlineData(false, 0, false), InlineData(false, 1, true), InlineData(true, 0, false), InlineData(true, 1, true)]
        public void Cheese_AsksForTheContestWinner_WhoGetsTwoSpecialCards(bool isDevil, int input, bool winnerIsDevil)
        {
            Start(GameType.Normal, SpecialCard.Cheese);
            PlaySpecial(isDevil, SpecialCard.Cheese);
            Assert.Equal($"input:{Who(isDevil)}:Cheese", _log.Last());
            // Input 0 names the pc and 1 the devil as winner, whoever played the card.
            Assert.True(_game.SetSpecialInputResult(new[] { input }));
            Assert.Equal((2, 0), (Count("card:" + Who(winnerIsDevil)), Count("card:" + Who(!winnerIsDevil))));
            Assert.False(_game.SetSpecialInputResult(new[] { input })); // answered already
        }

        [Theory, InlineData(false), InlineData(true)]
        public void RemoveOpponentCard_TakesOneCardFromTheOpponentsHand(bool isDevil)
        {
            Start(GameType.Normal, SpecialCard.RemoveOpponentCard);
            PlaySpecial(isDevil, SpecialCard.RemoveOpponentCard);
            // No input is asked for; the removed event comes right after played.
            Assert.Equal(new[] { $"played:{Who(isDevil)}:RemoveOpponentCard", "removed" }, _log);
            // The removed card is found from the event rather than by index.
            RPSCard removed = _cardEvents.Single();
            Assert.Contains(removed, Cards(!isDevil));
            Assert.True(removed.OnTable);
            Assert.Equal((5, 6), (Hand(!isDevil).Count, Hand(isDevil).Count));
            // The hands, now uneven, can still be played from.
            PlayFirstCards();
        }

        [Fact]
        public void RemoveOpponentCard_TakingTheLastCard_ReturnsTheHands()
        {
            Start(GameType.Normal, SpecialCard.RemoveOpponentCard);
            // Five ties leave one card in each hand.
            for (int i = 0; i < 5; i++) Round(null);
            _log.Clear();
            PlaySpecial(false, SpecialCard.RemoveOpponentCard);
            // Taking the devil's last card returns both hands at once, even though the pc still
            // held one card.
            Assert.Equal(new[] { "played:pc:RemoveOpponentCard", "removed", "recover" }, _log.Take(3));
            Assert.Equal((2, 2), (Count("card:pc"), Count("card:devil")));
            Assert.Equal((6, 6), (_game.GetPlayerCardsInHand().Count, _game.GetDevilCardsInHand().Count));
        }

        // ---- Refusals ----

        [Fact]
        public void NothingIsAccepted_BeforeAGameStarts()
        {
            Assert.False(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[4]));
            Assert.False(_game.PlaySpecialCard(false, SpecialCard.MultiplyDamage));
            // Without a game there is no pending input, so an answer is refused.
            Assert.False(_game.SetSpecialInputResult(new[] { 0 }));
            Assert.False(_game.PCRPSCards[0].OnTable);
            Assert.Empty(_log);
        }

        [Fact]
        public void Plays_AreRefusedWhileInputIsPending()
        {
            Start(GameType.Normal, SpecialCard.Cheese);
            PlaySpecial(false, SpecialCard.Cheese);
            _log.Clear();
            // While Cheese waits for its answer, plays of both kinds are refused for either side
            // and the card stays in hand.
            Assert.False(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[4]));
            Assert.False(_game.PlaySpecialCard(true, SpecialCard.Cheese));
            Assert.False(_game.PCRPSCards[0].OnTable);
            Assert.Empty(_log);
        }

        [Theory, InlineData(0), InlineData(1), InlineData(2), InlineData(3)]
        public void PlayCards_IsRefusedForACardNotInHand(int badCard)
        {
            Start(GameType.Normal);
            // One pair is played first, so one card of each side is on the table and each hand
            // holds five.
            Assert.True(_game.PlayCards(_game.PCRPSCards[0], _game.DevilRPSCards[0]));
            _log.Clear();
            RPSCard pc = _game.PCRPSCards[1], devil = _game.DevilRPSCards[4];
            if (badCard == 0) pc = _game.PCRPSCards[0];         // already on the table
            if (badCard == 1) pc = _game.DevilRPSCards[1];      // the devil's card
            if (badCard == 2) pc = new RPSCard(RPS.Rock);       // nobody's card
            if (badCard == 3) devil = _game.PCRPSCards[4];      // devil plays the pc's card
            Assert.False(_game.PlayCards(pc, devil));
            // A refused play raises nothing and leaves both hands at five.
            Assert.Empty(_log);
            Assert.Equal((5, 5), (_game.GetPlayerCardsInHand().Count, _game.GetDevilCardsInHand().Count));
        }

        [Theory, InlineData(false), InlineData(true)]
        public void PlaySpecialCard_IsRefusedForACardNotOwned(bool isDevil)
        {
            Start(GameType.Normal, SpecialCard.Cheese);
            // The pool held only Cheese, so neither side owns MultiplyDamage.
            Assert.False(_game.PlaySpecialCard(isDevil, SpecialCard.MultiplyDamage));
            Assert.Equal(1, _game.DamageMultiplier);
            Assert.Empty(_log);
        }

        [Fact]
        public void PlayedSpecialCard_IsNoLongerOwned()
        {
            Start(GameType.Normal, SpecialCard.MultiplyDamage);
            // The pc plays all three of its dealt cards, giving 2 × 2 × 2 = 8.
            PlaySpecial(false, SpecialCard.MultiplyDamage, 3);
            // A fourth play is refused, and the multiplier stays at 8.
            Assert.False(_game.PlaySpecialCard(false, SpecialCard.MultiplyDamage));
            Assert.Equal(8, _game.DamageMultiplier);
        }
    }
}
