/*
 * Makes the devil's choices in the card game: which rock-paper-scissors card to play, which
 * special cards to play, and how to answer their target prompts. PlayedSpecialCards scores each
 * kind of owned special card from health, hand contents and a fear value, and stores the
 * transmutation type and recovery card it settled on. AnswerPrompt later reads those stored
 * choices, so it depends on PlayedSpecialCards having run. Two turn counters persist between calls
 * to space out Healing and Cheese.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class DevilAI
    {
        private CardGameLogic _cardGameLogic;

        /// <summary>
        /// Chosen while scoring RecoverCard and kept until replaced, so it may be stale;
        /// AnswerPrompt checks that it is still on the table.
        /// </summary>
        private CardGameobject _recoverTarget;
        private RPS _transmutationTarget;

        /// <summary>
        /// Counts calls since that card was last played; starting at 5 makes the first call see 6,
        /// so Cheese then scores 12.
        /// </summary>
        private int _timeSinceLastHealingCard = 5;
        private int _timeSinceLastCheeseCard = 5;

        public DevilAI(CardGameLogic cardGameLogic)
        {
            _cardGameLogic = cardGameLogic;
        }

        public CardGameobject PickCard(CardGameobject[] devilCards, CardGameobject[] pcCards)
        {
            List<CardGameobject> devilStack = new List<CardGameobject>(Array.FindAll(devilCards, x => !x.RPSCard.OnTable));
            List<CardGameobject> pcTableCards = new List<CardGameobject>(Array.FindAll(pcCards, x => x.RPSCard.OnTable));

            // With exactly six cards off the table the first one is played; otherwise any
            // remaining card is equally likely, since the int Range excludes its upper bound.
            if (devilStack.Count == 6) //first turn
            {
                return devilStack[0];
            }

            return devilStack[UnityEngine.Random.Range(0, devilStack.Count)];
        }

        public int[] AnswerPrompt(SpecialCard effect, CardGameobject[] devilCards)
        {
            List<CardGameobject> devilStack = new List<CardGameobject>(Array.FindAll(devilCards, x => !x.RPSCard.OnTable));
            List<CardGameobject> pcTableCards = new List<CardGameobject>(Array.FindAll(devilCards, x => x.RPSCard.OnTable));

            switch (effect)
            {
                case SpecialCard.Transmutation:
                    // Transmutation answers with a random card from the devil's stack and the type
                    // stored during scoring.
                    return new int[2] { devilStack[UnityEngine.Random.Range(0, devilStack.Count)].Id, (int)_transmutationTarget };
                case SpecialCard.RecoverCard:
                    // Uses the stored recovery card if it is still on the table, otherwise a
                    // random table card.
                    return new int[1] { (_recoverTarget != null && _recoverTarget.RPSCard.OnTable ? _recoverTarget.Id : pcTableCards[UnityEngine.Random.Range(0, pcTableCards.Count)].Id) };
                default:
                    return null;
            }
        }

        public List<CardGameobject> PlayedSpecialCards(List<CardGameobject> ownedSpecialCards, CardGameobject[] devilCards, CardGameobject[] pcCards)
        {
            // Both counters advance before the early return, so they count calls, including ones
            // where no special card is held.
            _timeSinceLastCheeseCard++;
            _timeSinceLastHealingCard++;

            List<CardGameobject> result = new List<CardGameobject>();

            if (ownedSpecialCards.Count == 0)
            {
                return result;
            }

            bool healthIssue = _cardGameLogic.DevilHealth < 7;

            List<CardGameobject> devilStack = new List<CardGameobject>(Array.FindAll(devilCards, x => !x.RPSCard.OnTable));
            List<CardGameobject> pcTableCards = new List<CardGameobject>(Array.FindAll(devilCards, x => x.RPSCard.OnTable));
            List<CardGameobject> pcStack = new List<CardGameobject>(Array.FindAll(pcCards, x => !x.RPSCard.OnTable));

            int rockCount = 0;
            int paperCount = 0;
            int scissorsCount = 0;
            // Devil counts use the current type and PC counts use the original type; both count
            // only cards not on the table.
            GetRPSCardCounts(devilCards, ref rockCount, ref paperCount, ref scissorsCount);

            int pcRockCount = 0;
            int pcPaperCount = 0;
            int pcScissorsCount = 0;
            GetRPSCardCounts(pcCards, ref pcRockCount, ref pcPaperCount, ref pcScissorsCount, true);

            // Ranges from 0 to 100; at 40 or more, several cards may be played in one call.
            int fear = CalculateFear();

            // Keyed by priority in ascending order, so the last entry is the highest.
            SortedList<int, CardGameobject> cardPlayList = new SortedList<int, CardGameobject>();

            List<CardGameobject> ownedCardsPlayable = new List<CardGameobject>();
            // Keeps the first card of each special kind, so duplicates are scored once.
            for (int i = 0; i < ownedSpecialCards.Count; i++)
            {
                bool alreadyHasSimilarCard = false;
                for (int j = 0; j < ownedCardsPlayable.Count; j++)
                {
                    if (ownedCardsPlayable[j].SpecialCard == ownedSpecialCards[i].SpecialCard)
                    {
                        alreadyHasSimilarCard = true;
                        break;
                    }
                }

                if (!alreadyHasSimilarCard)
                {
                    ownedCardsPlayable.Add(ownedSpecialCards[i]);
                }
            }


            foreach (CardGameobject card in ownedCardsPlayable)
            {
                SpecialCard cardEffect = card.SpecialCard;

                int cardPlayPriority = 0;

                switch (cardEffect)
                {
                    case SpecialCard.Healing:
                        // Scores only when devil health is below 7; six calls since the last
                        // Healing gives 18.
                        if (healthIssue) cardPlayPriority = _timeSinceLastHealingCard * 3;
                        break;
                    case SpecialCard.Cheese:
                        cardPlayPriority = _timeSinceLastCheeseCard * 2;
                        break;
                    case SpecialCard.MultiplyDamage:
                        if (rockCount > 0 && paperCount > 0 && scissorsCount > 0)
                        {
                            cardPlayPriority = UnityEngine.Random.Range(0, 20); //chance to die lol
                        }
                        break;
                    case SpecialCard.RemoveOpponentCard:
                        // Grows as the PC stack shrinks: with 2 PC cards off the table, the score
                        // is 8 plus 0..2.
                        cardPlayPriority = ((6 - pcStack.Count) * 2) + UnityEngine.Random.Range(0, 3);
                        break;
                    case SpecialCard.Transmutation:
                        // Scores 20 when the devil holds none of a type that beats one the PC
                        // still holds, and records that type as the target; rock, then paper, then
                        // scissors is checked.
                        if (rockCount == 0 && pcScissorsCount > 0)
                        {
                            cardPlayPriority = 20;
                            _transmutationTarget = RPS.Rock;
                        }
                        else if (paperCount == 0 && pcRockCount > 0)
                        {
                            cardPlayPriority = 20;
                            _transmutationTarget = RPS.Paper;
                        }
                        else if (scissorsCount == 0 && pcPaperCount > 0)
                        {
                            cardPlayPriority = 20;
                            _transmutationTarget = RPS.Scissors;
                        }
                        break;
                    case SpecialCard.RecoverCard:
                        // The same test as Transmutation picks the preferred type, or Rock when
                        // none applies, and the first table card of that type becomes the target.
                        // The search runs even at priority 0, and an earlier target is kept when
                        // nothing matches.
                        RPS typePreference = RPS.Rock;

                        if (rockCount == 0 && pcScissorsCount > 0)
                        {
                            cardPlayPriority = 20;
                        }
                        else if (paperCount == 0 && pcRockCount > 0)
                        {
                            cardPlayPriority = 20;
                            typePreference = RPS.Paper;
                        }
                        else if (scissorsCount == 0 && pcPaperCount > 0)
                        {
                            cardPlayPriority = 20;
                            typePreference = RPS.Scissors;
                        }

                        for (int i = 0; i < pcTableCards.Count; i++)
                        {
                            if (pcTableCards[i].RPSCard.Type == typePreference)
                            {
                                _recoverTarget = pcTableCards[i];
                                break;
                            }
                        }
                            break;
                }

                //Check if list already contains the exact same priority!
                bool containsExactSameValue = true;
                // Equal scores are bumped up by one until the key is free, so of two cards scoring
                // 12 the later gets 13 and ranks higher.
                while (containsExactSameValue)
                {
                    if (cardPlayList.ContainsKey(cardPlayPriority))
                    {
                        cardPlayPriority++;
                        continue;
                    }
                    else
                    {
                        containsExactSameValue = false;
                    }
                }

                cardPlayList.Add(cardPlayPriority, card);
            }

            for (int i = 0; i < cardPlayList.Count; i++)
            {
                Debug.Log(cardPlayList.Values[i].SpecialCard.ToString() + " " + cardPlayList.Keys[i].ToString());
            }


            // Nothing is played unless the best score is at least 10; the list is never empty here
            // because at least one special card is owned.
            if (cardPlayList.Keys[cardPlayList.Count - 1] >= 10)
            {
                // Low fear, or owning only one special card, plays just the top card.
                if (fear < 40 || ownedSpecialCards.Count == 1)
                {
                    result.Add(cardPlayList.Values[cardPlayList.Count - 1]);

                    // Playing Healing or Cheese restarts its counter.
                    if (result[0].SpecialCard == SpecialCard.Healing)
                    {
                        _timeSinceLastHealingCard = 0;
                    }
                    else if (result[0].SpecialCard == SpecialCard.Cheese)
                    {
                        _timeSinceLastCheeseCard = 0;
                    }
                }
                else
                {
                    // Otherwise plays cards from the highest priority down until one scores below
                    // 9.
                    for (int i = cardPlayList.Count - 1; i >= 0; i--)
                    {
                        if (cardPlayList.Keys[i] < 9)
                        {
                            break;
                        }

                        result.Add(cardPlayList.Values[i]);

                        if(cardPlayList.Values[i].SpecialCard == SpecialCard.Healing)
                        {
                            _timeSinceLastHealingCard = 0;
                        }
                        else if (cardPlayList.Values[i].SpecialCard == SpecialCard.Cheese)
                        {
                            _timeSinceLastCheeseCard = 0;
                        }

                        // Transmutation, RecoverCard and Cheese end the run once added. With
                        // Healing 18, Cheese 12 and RemoveOpponentCard 9, Healing and Cheese are
                        // played and the run stops.
                        if(cardPlayList.Values[i].SpecialCard == SpecialCard.Transmutation ||
                            cardPlayList.Values[i].SpecialCard == SpecialCard.RecoverCard ||
                            cardPlayList.Values[i].SpecialCard == SpecialCard.Cheese)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        private int CalculateFear()
        {
            // InverseLerp clamps, so this ranges from 0 to 75: devil 9 and PC 9 give 9, then
            // (9-1)/16 = 0.5, truncated to 37.
            int healthFear = (int)(Mathf.InverseLerp(1, 17, 9 - _cardGameLogic.DevilHealth + _cardGameLogic.PCHealth) * 75);

            // Takes the difference of the off-table stacks, devil minus PC, clamped to -5..5 and
            // scaled to 0..25; equal stacks give 12.
            int cardStackFear = (int)(Mathf.InverseLerp(-5, 5, Array.FindAll(_cardGameLogic.DevilRPSCards, x => !x.OnTable).Length -
                Array.FindAll(_cardGameLogic.PCRPSCards, x => !x.OnTable).Length) * 25);

            return healthFear + cardStackFear;
        }

        /// <summary>
        /// Overwrites the three counts with off-table cards of each type, using OriginalType
        /// instead of Type when originalWanted is set.
        /// </summary>
        private void GetRPSCardCounts(CardGameobject[] cards, ref int rocks, ref int papers, ref int scissors, bool originalWanted=false)
        {
            if (!originalWanted)
            {
                rocks = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.Type == RPS.Rock).Length;
                papers = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.Type == RPS.Paper).Length;
                scissors = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.Type == RPS.Scissors).Length;
            }
            else
            {
                rocks = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.OriginalType == RPS.Rock).Length;
                papers = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.OriginalType == RPS.Paper).Length;
                scissors = Array.FindAll(cards, x => !x.RPSCard.OnTable && x.RPSCard.OriginalType == RPS.Scissors).Length;
            }
        }
    }
}
