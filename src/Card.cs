/*
 * Represents one card in play, with its own number and colour plus description, effects, number
 * transforms and icon sprites taken from a ReplicableCard template. CardDB builds these from deck
 * entries, and GetIconForNumber picks the sprite to show for a number, falling back to the Nothing
 * resource.
 */
using CwtD.Cards;
using UnityEngine;
using UnityEngine.Localization;
using System.Collections.Generic;

namespace CwtD
{
    public class Card
    {
        public uint Number { get; set; }
        public CardColor Color { get; set; }
        public bool NumberMatters { get; private set; }
        public LocalizedString Description { get; private set; }
        public string UUID { get; private set; }
        public CardEffectList Effects { get; private set; }
        public List<Vector4> NumberTransformValues { get; private set; }
        public List<Texture> NumberSprites { get; private set; }

        /// <summary>
        /// Only number and colour come from the arguments; everything else comes from the template,
        /// so cards built from one template differ only in those two.
        /// </summary>
        public Card(uint number, CardColor color, ReplicableCard baseCard)
        {
            Number = number;
            Color = color;

            NumberMatters = baseCard.NumberMatters;
            UUID = baseCard.UUID;
            Description = baseCard.Description;
            Effects = baseCard.Effects;
            NumberTransformValues = baseCard.NumberTransformValues;
            NumberSprites = baseCard.NumberSprites;
        }

        /// <summary>
        /// Picks the nearest set sprite at or below the number. With sprites [A, null, C], 0 gives
        /// A, 1 finds null and scans down to A, and 5 is past the end and gives C, the last set
        /// entry. A null list, an empty list, or no set entry at or below the number gives the
        /// Nothing resource.
        /// </summary>
        public Texture GetIconForNumber(uint number)
        {
            if (NumberSprites == null)
            {
                return (Texture)Resources.Load(Constants.NothingSpritePath);
            }

            if (NumberSprites.Count > number && NumberSprites[(int)number] != null)
            {
                return NumberSprites[(int)number];
            }

            if (number >= NumberSprites.Count && NumberSprites.Count > 0)
            {
                for (int i = NumberSprites.Count - 1; i >= 0; i--)
                {
                    if (NumberSprites[i] != null)
                    {
                        return NumberSprites[i];
                    }
                }
            }

            if (number < NumberSprites.Count && NumberSprites[(int)number] == null)
            {
                for (int i = (int)number; i >= 0; i--)
                {
                    if (NumberSprites[i] != null)
                    {
                        return NumberSprites[i];
                    }
                }
            }

            return (Texture)Resources.Load(Constants.NothingSpritePath);
        }
    }
}
