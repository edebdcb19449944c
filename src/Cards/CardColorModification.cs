/*
 * Chooses how an effect changes a card's color: set one color, or shift it.
 */
namespace CwtD.Cards
{
    public enum CardColorModification
    {
        SetToBlack,
        SetToRed,
        SetToGreen,
        SetToBlue,
        SetToYellow,
        Shift
    }
}
