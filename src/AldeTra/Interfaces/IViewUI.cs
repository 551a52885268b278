/*
 * Contract for a UI view that can be shown, hidden and asked whether it is shown.
 */
#pragma warning disable

namespace AldeTra.Interfaces
{
    public interface IViewUI
    {
        void Show();
        
        void Hide();
        
        bool IsShown { get; }       
    }
}
