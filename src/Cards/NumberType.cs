/*
 * Picks whether an effect's number comes from the card or from a given value.
 */
namespace CwtD.Cards
{
    public enum NumberType
    {
        CardNumber,
        GivenNumber
    }
}
