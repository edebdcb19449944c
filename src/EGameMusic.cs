/*
 * Names the music tracks the game can play, from menu and intro to in-session themes.
 */
using UnityEngine;

namespace CwtD
{
    public enum EGameMusic
    {
        _MUSIC_CIRCUS,
        _MAIN_MENU,
        _WEDDING,
        _INTRO,
        _GAME_IN_SESSION,
        _GAME_IN_SESSION_2,
        _GAME_IN_SESSION_3
    }
}
