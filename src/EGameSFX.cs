/*
 * Names each sound effect the game can request, covering card actions, interface clicks, character
 * voices, reactions and ambience. Subtitles picks between the two devil speech entries at random
 * for devil lines.
 */
using UnityEngine;

namespace CwtD
{
    public enum EGameSFX
    {
        _SFX_CARD,
        _BELL_TOLL,
        _UI_CLICK,
        _OM_NOM,
        _BURP,
        _TWO_WHISPERS,
        _SCREAM,
        _FALL,
        _LIMB,
        _HEAL,
        _PAPER_TURN,
        _DEVIL_SPEAK,
        _DEVIL_SPEAK_2,
        _CANDLE,
        _SKULL_SOUND,
        _RECOVER_CARD,
        _TRANSMUTE_CARD,
        _REMOVE_CARD,
        _DAMAGE_MAGIC,
        _OCEAN,
        _TYPEWRITER,
        _RECORD_SCRATCH,
        _FRIEND_STRUGGLING,
        _FRIEND_STRUGGLING_ALT,
        _FIEND_GRUNT
    }
}
