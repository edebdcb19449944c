/*
 * Lists the card kinds, from plain numbers to jokers and action cards.
 */
namespace CwtD {
    public enum CardType
    {
        Number,
        Plus,
        Minus,
        Joker,
        PlusJoker,
        MinusJoker,
        Skip,
        ChangeDirection,
        Multiply,
        ColorShift
    }
}
