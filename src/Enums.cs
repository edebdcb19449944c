/*
 * Holds small shared state enums: the current in-game phase, the top-level screen, the game type,
 * and rock-paper-scissors choices.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD
{
    public enum InGameState
    {
        None,
        CutsceneEnter,
        CutsceneIn,
        Prompt,
        CardGameEnter,
        CardGameIn
    }

    public enum GameState
    {
        None,
        GameStarted,
        SplashScreen,
        MainMenu,
        InGame,
        LanguageScreen
    }

    public enum GameType
    {
        Normal,
        Tutorial,
        Gnome
    }

    public enum RPS
    {
        Rock,
        Paper,
        Scissors
    }
}
