/*
 * Phases of a game, numbered 0 to 8 in declaration order; the default value 0 is
 * WAITING_FOR_RESULT, while GAME_START comes last at 8.
 */
#pragma warning disable

namespace AldeTra
{
    public enum GameState
    {
        WAITING_FOR_RESULT       = 0,
        SHOWING_RESULT_ANIM      = 1,
        SHOWING_QUESTION         = 2,
        WAITING_FOR_QUESTION     = 3,
        SHOWING_ANSWERS          = 4,
        CHOOSING_DEFENSE_SIDE    = 5,
        CHOOSING_ATTACK_LEVEL_SIDE= 6, 
        GAME_END                 = 7,
        GAME_START               = 8,
    }
}
