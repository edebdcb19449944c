/*
 * Describes a named deck as a list of card references, with a flag to keep it unshuffled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    [System.Serializable]
    public struct Deck
    {
        public string Name;
        public List<CardReference> Cards;
        public bool NotShuffled;
    }
}
