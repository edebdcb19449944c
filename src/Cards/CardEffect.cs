/*
 * Describes one configurable card effect as serializable data. It holds the effect type, a nesting
 * flag and index, and a prompt title with options. It also holds the source and target card lists,
 * card selection, target character and the number arithmetic that an effect type may draw on.
 */
using System.Collections.Generic;
using UnityEngine.Localization;

namespace CwtD.Cards
{
    [System.Serializable]
    public struct CardEffect
    {
        public CardEffectType EffectType;

        public bool ResultOfNested;
        public int NestedIndex;
        public LocalizedString PromptTitle;
        public List<PromptOption> Prompts;

        public CardList FromList, ToList;
        public CardAttribute CardAttribute;
        public CardColorModification CardColor;
        public CardType CardType;
        public CardSelection CardSelection;
        public CharacterOption CharacterOption;
        public NumberType NumberType;
        public int GivenNumber;
        public NumberOperation Operation;
    }
}
