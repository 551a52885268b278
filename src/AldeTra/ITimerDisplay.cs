/*
 * Contract for anything that renders a timer from a float time value.
 */
#pragma warning disable

namespace AldeTra
{
    public interface ITimerDisplay
    {
        void UpdateDisplay(float time);
    }
}
