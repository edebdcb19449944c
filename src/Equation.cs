/*
 * Lists the comparison kinds: equal, not equal, greater, less, or ignore.
 */
using UnityEngine;

namespace CwtD
{
    public enum Equation
    {
        Ignore,
        Equals,
        DoesNotEqual,
        IsGreaterThan,
        IsLessThan
    }
}
