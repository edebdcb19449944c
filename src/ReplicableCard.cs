/*
 * Describes a card template with a name, localized description, UUID and effect list. It also
 * holds per-number transform values and textures, plus a flag for whether the number matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD
{
    [System.Serializable]
    public struct ReplicableCard
    {
        public bool NumberMatters;
        public string Name;
        public LocalizedString Description;
        public string UUID;
        public Cards.CardEffectList Effects;
        public List<Vector4> NumberTransformValues;
        public List<Texture> NumberSprites;
    }
}
