/*
 * Lists the five colors a card can have.
 */
using UnityEngine;

namespace CwtD
{
    public enum CardColor
    {
        Black,
        Red,
        Green,
        Blue,
        Yellow
    }
}
