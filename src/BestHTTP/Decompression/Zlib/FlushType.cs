#pragma warning disable

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>
        /// Ordinals 0 to 4 follow zlib's flush constants in the same order.
        /// </summary>
        None,
        Partial,
        Sync,
        Full,
        Finish
    }
}
