/*
 * Lists the special card kinds, from damage multiplying to cheese.
 */
using UnityEngine;

namespace CwtD
{
    public enum SpecialCard
    {
        MultiplyDamage,
        Healing,
        Transmutation,
        RecoverCard,
        RemoveOpponentCard,
        Cheese
    }
}
