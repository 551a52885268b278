/*
 * Deflate compression strategies; Default is first and so the default value.
 */
#pragma warning disable


namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionStrategy
    {
        Default,
        Filtered,
        HuffmanOnly,
    }
}
