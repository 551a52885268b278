/*
 * Stages of an API call from None through Calling to an outcome; None is the default value.
 */
#pragma warning disable

namespace AldeTra
{
    public enum ApiResponseResult
    {
        None,
        Calling,
        Succes,
        Fail,
        Unknown
    }
}
