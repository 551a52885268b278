/*
 * Holds the action name for a password reset request.
 */
namespace AldeTra
{
    public class UserAction
    {
        public const string RESET_PASSWORD = "reset_password";
    }
}
