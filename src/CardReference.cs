/*
 * Identifies one card in a deck by its UUID, color and number.
 */
using UnityEngine;

namespace CwtD
{
    [System.Serializable]
    public struct CardReference
    {
        public string UUID;
        public CardColor Color;
        public uint Number;
    }
}
