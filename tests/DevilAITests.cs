using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>
    /// Both sides hold the logic's own cards, shown by card objects with ids 0..5 in the order
    /// Rock, Rock, Paper, Paper, Scissors, Scissors.
    /// </summary>
    [Collection("Engine")]
    public class DevilAITests
    {
        private readonly CardGameLogic _logic = new(out _, out _);
        private readonly DevilAI _ai;
        private CardGameobject[] _devil, _pc;

        public DevilAITests()
        {
            _ai = new DevilAI(_logic);
            Rig.Play(() =>
            {
                _devil = _logic.DevilRPSCards.Select((c, i) => Rig.Card("Devil" + i, null, c, i)).ToArray();
                _pc = _logic.PCRPSCards.Select((c, i) => Rig.Card("Pc" + i, null, c, i)).ToArray();
            });
            Health(9, 9);
        }

        private void Health(int devil, int pc) => Rig.Set(_logic, ("_devilHealth", devil), ("_pcHealth", pc));

        private static void Table(CardGameobject[] cards, params int[] ids) { foreach (int i in ids) cards[i].RPSCard.OnTable = true; }

        private static List<CardGameobject> Specials(string kinds) => kinds.Split(',', System.StringSplitOptions.RemoveEmptyEntries)
            .Select(k => { CardGameobject c = Rig.Card(k, null); c.UpdateLook(System.Enum.Parse<SpecialCard>(k), true); return c; }).ToList();

        private List<CardGameobject> Play(List<CardGameobject> owned) => _ai.PlayedSpecialCards(owned, _devil, _pc);
        private static string Kinds(IEnumerable<CardGameobject> cards) => string.Join(",", cards.Select(c => c.SpecialCard));
        private IEnumerable<int> Ids(bool onTable) => _devil.Where(c => c.RPSCard.OnTable == onTable).Select(c => c.Id);

        [Fact]
        public void PickCardOpensWithTheFirstCardThenPicksFromTheHand()
        {
            for (int i = 0; i < 10; i++)
                Assert.Same(_devil[0], _ai.PickCard(_devil, _pc));
            Table(_devil, 0, 3);
            for (int i = 0; i < 30; i++)
                Assert.Contains(_ai.PickCard(_devil, _pc).Id, Ids(false));
        }

        /// <summary>
        /// When both of one type are down and the player holds what that type beats, transmutation
        /// and recovery score top and aim at that type; with the hand complete neither is played.
        /// </summary>
        [Theory]
        [InlineData(RPS.Rock)]
        [InlineData(RPS.Paper)]
        [InlineData(RPS.Scissors)]
        [InlineData(null)]
        public void FillsTheGapInItsHandThatThePlayerCanBeat(RPS? missing)
        {
            if (missing is RPS gap) Table(_devil, 2 * (int)gap, 2 * (int)gap + 1);
            List<CardGameobject> transmutation = Specials("Transmutation"), recover = Specials("RecoverCard");

            Assert.Equal(missing == null ? "" : "Transmutation", Kinds(Play(transmutation)));
            Assert.Equal(missing == null ? "" : "RecoverCard", Kinds(Play(recover)));
            if (missing is not RPS type) return;
            for (int i = 0; i < 10; i++)
            {
                int[] answer = _ai.AnswerPrompt(SpecialCard.Transmutation, _devil);
                Assert.Contains(answer[0], Ids(false));
                Assert.Equal((int)type, answer[1]);
                Assert.Equal(new[] { 2 * (int)type }, _ai.AnswerPrompt(SpecialCard.RecoverCard, _devil));
            }
        }

        [Fact]
        public void PromptsWithoutAChosenTargetTakeAnyEligibleCard()
        {
            Assert.Null(_ai.AnswerPrompt(SpecialCard.Healing, _devil));
            Assert.Null(_ai.AnswerPrompt(SpecialCard.Cheese, _devil));
            Table(_devil, 0, 1, 3);
            for (int i = 0; i < 20; i++)
            {
                Assert.Contains(_ai.AnswerPrompt(SpecialCard.Transmutation, _devil)[0], Ids(false));
                Assert.Contains(_ai.AnswerPrompt(SpecialCard.RecoverCard, _devil)[0], Ids(true));
            }

            // A recovery target that has since left the table is passed over.
            Play(Specials("RecoverCard"));
            Assert.Equal(new[] { 0 }, _ai.AnswerPrompt(SpecialCard.RecoverCard, _devil));
            _devil[0].RPSCard.OnTable = false;
            for (int i = 0; i < 20; i++)
                Assert.Contains(_ai.AnswerPrompt(SpecialCard.RecoverCard, _devil)[0], new[] { 1, 3 });
        }

        /// <summary>
        /// The devil has no scissors in hand (so double damage scores 0); the player holds one of
        /// each. Healing scores 18 below 7 health, cheese 12, transmutation 20, card removal 6..8.
        /// Fear below 40 plays only the top card; otherwise cards go from the top until one scores
        /// under 9 or a transmutation, recovery or cheese card is played.
        /// </summary>
        [Theory]
        [InlineData(6, 3, "Cheese,Healing,MultiplyDamage", "Healing")]            // fear 38
        [InlineData(6, 4, "Cheese,Healing,MultiplyDamage", "Healing,Cheese")]     // fear 43
        [InlineData(9, 9, "Healing,Cheese,MultiplyDamage", "Cheese")]             // healthy: no healing
        [InlineData(3, 9, "Healing,Healing,Cheese,MultiplyDamage", "Healing,Cheese")]
        [InlineData(3, 9, "Cheese,Transmutation,Healing,MultiplyDamage", "Transmutation")]
        [InlineData(3, 9, "Healing,RemoveOpponentCard,MultiplyDamage", "Healing")]
        [InlineData(9, 9, "RemoveOpponentCard,MultiplyDamage", "")]
        [InlineData(3, 9, "Healing,Healing", "Healing")]
        public void PlaysSpecialCardsByPriorityAndFear(int devilHealth, int pcHealth, string owned, string expected)
        {
            Health(devilHealth, pcHealth);
            Table(_devil, 4, 5);
            Table(_pc, 0, 2, 4);
            List<CardGameobject> cards = Specials(owned);
            List<CardGameobject> played = Play(cards);
            Assert.Equal(expected, Kinds(played));
            Assert.All(played, c => Assert.Same(cards.First(o => o.SpecialCard == c.SpecialCard), c));
        }

        /// <summary>Card removal scores 2 per player card off the hand (plus 0..2): played from one card left.</summary>
        [Fact]
        public void RemovesAPlayerCardOnlyWhenThePlayerIsLowOnCards()
        {
            List<CardGameobject> removal = Specials("RemoveOpponentCard");
            for (int i = 0; i < 10; i++)
                Assert.Equal("", Kinds(Play(removal)));
            Table(_pc, 0, 1, 2, 3, 4);
            Assert.Equal("RemoveOpponentCard", Kinds(Play(removal)));
        }

        /// <summary>Healing scores 3 and cheese 2 per turn since each was last played (high fear).</summary>
        [Fact]
        public void PlayingHealingOrCheeseRestartsItsCount()
        {
            Health(3, 9);
            Table(_devil, 4, 5);
            List<CardGameobject> cards = Specials("Healing,Cheese,MultiplyDamage");
            string[] turns = Enumerable.Range(0, 6).Select(_ => Kinds(Play(cards))).ToArray();
            Assert.Equal(new[] { "Healing,Cheese", "", "", "", "Healing", "Cheese" }, turns);
        }
    }
}
