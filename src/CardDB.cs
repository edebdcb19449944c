/*
 * Asset holding every deck and card template, loaded from Resources to turn a named deck into a
 * list of playable Card objects. Each deck entry is resolved by UUID against the template list,
 * and the result is shuffled unless the deck is marked as not shuffled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class CardDB : ScriptableObject
    {
        [HideInInspector] public List<Deck> Decks;
        [HideInInspector] public List<ReplicableCard> Cards;

        /// <summary>
        /// Linear search that returns the first template with the UUID; an unknown UUID throws,
        /// which aborts the whole deck build.
        /// </summary>
        private ReplicableCard GetCardByUUID(string uuid)
        {
            for (int i = 0; i < Cards.Count; i++)
            {
                if (Cards[i].UUID == uuid)
                {
                    return Cards[i];
                }
            }

            throw new ArgumentException("No card by the GUID \"" + uuid + "\" exists!");
        }

        public static List<Card> GetDeckByName(string name)
        {
            CardDB db = (CardDB)Resources.Load(Constants.CardDBResourcesPath);

            Deck deck = new Deck();
            for (int i = 0; i < db.Decks.Count; i++)
            {
                if(db.Decks[i].Name == name)
                {
                    deck = db.Decks[i];
                    break;
                }
            }

            // Reached with the freshly constructed Deck when no name matched; when several decks
            // share a name, the first one wins.
            if(deck.Cards == null)
            {
                throw new ArgumentException("No deck by the name \"" + name + "\" exists!"); 
            }

            List<Card> result = new List<Card>();

            foreach(CardReference cr in deck.Cards)
            {
                result.Add(new Card(cr.Number, cr.Color, db.GetCardByUUID(cr.UUID)));
            }

            if (deck.NotShuffled)
            {
                return result;
            }

            // Fisher–Yates shuffle from the end: with 3 cards, i=2 swaps with any of 0..2, then
            // i=1 swaps with 0..1.
            for (int i = result.Count - 1; i > 0; i--)
            {
                // Range with int bounds excludes the upper bound, so the index is drawn from 0..i
                // and the card at i may stay where it is.
                int rando = UnityEngine.Random.Range(0, i + 1);

                (result[i], result[rando]) = (result[rando], result[i]);
            }

            return result;
        }
    }
}
