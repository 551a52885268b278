/*
 * Whether a timer counts up or down; Increase is the default.
 */
#pragma warning disable

namespace AldeTra
{
    public enum TimerDirection
    {
        Increase,
        
        Decrease
    }
}
