#pragma warning disable

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// See the description of the CompressionMode enum. 
    /// </summary>     
    public enum CompressionMode
    {
        /// <summary>
        /// Compress is zero, so an unset mode reads as Compress.
        /// </summary>
        Compress,
        Decompress
    }
}
