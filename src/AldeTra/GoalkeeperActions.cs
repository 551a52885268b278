namespace AldeTra
{
    /// <summary>
    /// Action names for goalkeeper requests.
    /// </summary>
    public class GoalkeeperActions
    {
        public const string USER_KEEPER_UPDATE = "user_keeper_update";
        public const string GK_DETAILS = "gkdetails";
    }
}
