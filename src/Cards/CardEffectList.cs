/*
 * Holds an ordered list of card effects as one serializable value.
 */
using System.Collections.Generic;
using UnityEngine.Localization;

namespace CwtD.Cards
{
    [System.Serializable]
    public struct CardEffectList
    {
        public List<CardEffect> CardEffects;
    }
}
