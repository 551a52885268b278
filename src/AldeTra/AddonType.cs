/*
 * Kinds of add-on an item can carry; NULL is first, so it is the default value.
 */
#pragma warning disable



namespace AldeTra
{
    public enum AddonType
    {
        NULL,
        BLACKOUT,
        RABID_DOG,
        VUVUZELA,
        JOKER,
        REPLACE
    }
}
