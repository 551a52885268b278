/*
 * Ways a deflate pass may work, from Store to Slow; Store is the default value.
 */
#pragma warning disable

namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
