/*
 * Names how an effect picks its target character. The choice can be the current character, a
 * team's main character, or the next character by role, by alive or dead state, or by least
 * health.
 */
namespace CwtD.Cards
{
    public enum CharacterOption
    {
        CurrentCharacter,
        TeamMainCharacter,
        OpposingMainCharacter,
        NextMainCharacter,
        NextActiveCharacter,
        NextLivingActiveOpposingCharacter,
        NextLivingOpposingCharacter,
        NextLivingOpposingCharacterWithSideCharacterPrefence,
        NextDeadOpposingCharacter,
        NextAllyCharacter,
        NextAllySideCharacterWithLeastHealth,
        ActiveCharacterAfterAmountOfTurns
    }
}
