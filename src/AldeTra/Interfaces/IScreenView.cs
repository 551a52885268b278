/*
 * Contract for a screen that shows, hides and reports its ScreenTypes and whether it is shown.
 */
#pragma warning disable

namespace AldeTra.Interfaces
{
    public interface IScreenView
    {
        void Show();

        void Hide();
        
        ScreenTypes GetScreenType();

        bool IsShown { get; }
    }
}
