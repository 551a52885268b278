/*
 * Language codes in use; pt is first and so the default value.
 */
#pragma warning disable


namespace AldeTra
{
    public enum Languages
    {
        pt,
        en
    }
}
