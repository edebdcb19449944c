/*
 * Names the card lists an effect can take cards from or put cards into.
 */
namespace CwtD.Cards
{
    public enum CardList
    {
        Deck,
        Pile,
        NextMainCharacterHand,
        MyHand,
        OpponentHand
    }
}
