/*
 * Checks two things: deck lookup through CardDB, where one deck comes back in its listed order and
 * another comes back shuffled, and the fallback that Card.GetIconForNumber applies to a sprite
 * list the test builds by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>CardDB.GetDeckByName on Resources/CardDB.json, and Card.GetIconForNumber's fallbacks.</summary>
    public class CardDBTests
    {
        [Fact]
        public void GetDeckByNameBuildsTheNamedDeck()
        {
            List<Card> tutorial = CardDB.GetDeckByName("Tutorial");
            Assert.Equal(new[] { "0 Black", "2 Red", "1 Blue" }, tutorial.Select(c => $"{c.Number} {c.Color}"));
            Assert.False(tutorial[0].NumberMatters);
            Assert.True(tutorial[1].NumberMatters);
            Assert.Equal("c1a7e6d2-0001-4a6e-9d1b-000000000001", tutorial[1].UUID);
            Assert.Equal("NumberedDescription", tutorial[1].Description.TableEntryReference);
            Assert.Equal(new[] { "Masterpiece", null, "Nothing" }, tutorial[1].NumberSprites.Select(t => t?.name));

            // Shuffled: the listed cards in any order, so in some decks a card keeps its listed place.
            string[] listed = { "1 Red", "2 Green", "3 Blue", "4 Yellow", "0 Black" };
            // Two hundred decks are built so the check that some deck keeps a card in place has
            // many shuffles to find one; each deck is compared with the list after sorting both,
            // so order is ignored but every card must appear once.
            List<string[]> starters = Enumerable.Range(0, 200).Select(_ => CardDB.GetDeckByName("Starter").Select(c => $"{c.Number} {c.Color}").ToArray()).ToList();
            Assert.All(starters, starter => Assert.Equal(listed.OrderBy(s => s), starter.OrderBy(s => s)));
            Assert.Contains(starters, starter => Enumerable.Range(0, listed.Length).Any(i => listed[i] == starter[i]));

            Assert.Throws<ArgumentException>(() => CardDB.GetDeckByName("No such deck"));
        }

        /// <summary>sprites: "none" for no list, else comma-separated names, "-" for an empty slot.</summary>
        [Theory]
        [InlineData("a,-,c", 0u, "a")]
        [InlineData("a,-,c", 1u, "a")]
        [InlineData("a,-,c", 2u, "c")]
        [InlineData("a,-,c", 5u, "c")]
        [InlineData("a,b,-", 7u, "b")]
        [InlineData("-,-", 1u, "Nothing")]
        [InlineData("-,-", 5u, "Nothing")]
        [InlineData("", 0u, "Nothing")]
        [InlineData("none", 0u, "Nothing")]
        public void GetIconForNumberFallsBack(string sprites, uint number, string expected)
        {
            // With RemoveEmptyEntries the empty string gives an empty list rather than one empty
            // slot, and each "-" becomes a null slot.
            List<Texture> list = sprites == "none" ? null : sprites.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s == "-" ? null : new Texture { name = s }).ToList();
            Card card = new Card(1, CardColor.Red, new ReplicableCard { NumberSprites = list });
            // The cases show the rule: a number past the end uses the last slot, and a null slot
            // falls back to an earlier filled one ("a,-,c" with 1 gives a, "a,b,-" with 7 gives
            // b), while a null, empty or all-null list gives the texture named Nothing.
            Assert.Equal(expected, card.GetIconForNumber(number).name);
        }
    }
}
