/*
 * Lists the kinds of card effect, from none through skips, card moves and prompts to removing or
 * restoring limbs.
 */
namespace CwtD.Cards
{
    public enum CardEffectType
    {
        None,
        Skip,
        ChangeDirection,
        AddEffectToCharacter,
        MoveNumberOfCardsFromListToList,
        Prompt,
        ChangeCardAttribute,
        RemoveLimbs,
        RestoreLimbs
    }
}
