#pragma warning disable

namespace AldeTra
{
    /// <summary>
    /// A enum for choosing the type of a popup.
    /// </summary>
    public enum NotifyType
    {
        /// <summary>
        /// Info is zero, so an unspecified popup type reads as Info.
        /// </summary>
        Info,
        Error,
        Warning,
        Tutorial,
        ProfilePopup,
        InfoCancel,
        InfoNoButton,
        SeasonEndPopup,
        BuyIncentivePopup
    }
}
