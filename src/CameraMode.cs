/*
 * Names each camera mode the game can switch to, covering directional views, character views,
 * cutscenes and close-ups.
 */
using UnityEngine;

namespace CwtD
{
    public enum CameraMode
    {
        Original,
        Left,
        Right,
        Down,
        Devil,
        FiendLeft,
        FiendRight,
        RoundIndicator,
        PlayedCard, // Zoom on played card
        Cutscene,
        RecoverCard,
        CheeseEatingCompetition
    }
}
