/*
 * Chooses which cards of a list an effect selects: top, all, some, or one by index.
 */
namespace CwtD.Cards
{
    public enum CardSelection
    {
        Top,
        All,
        CertainAmountFromTop,
        CertainAmountRandomly,
        AtIndexFromTop
    }
}
