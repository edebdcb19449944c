/*
 * Lists the four arithmetic operations an effect can apply to a number.
 */
namespace CwtD.Cards
{
    public enum NumberOperation
    {
        Plus,
        Minus,
        Multiply,
        Divide
    }
}
