/*
 * Names which card attribute, number or color, an effect changes.
 */
namespace CwtD.Cards
{
    public enum CardAttribute
    {
        Number,
        Color
    }
}
