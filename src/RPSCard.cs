using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Type can change during a game through transmutation. OriginalType is fixed, and Restore goes
    /// back to it when the cards return.
    /// </summary>
    public class RPSCard
    {
        public RPS Type;
        public bool OnTable = false;
        public RPS OriginalType { get; }

        public RPSCard(RPS type)
        {
            OriginalType = type;
            Type = type;
            OnTable = false;
        }

        /// <summary> "Restore" the card back to its original one. </summary>
        /// <returns> Whether the card was originally different from its current form. </returns>
        public bool Restore()
        {
            bool originalWasDifferent = Type != OriginalType;
            Type = OriginalType;
            return originalWasDifferent;
        }
    }
}
