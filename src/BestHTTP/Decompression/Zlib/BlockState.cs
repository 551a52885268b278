#pragma warning disable

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Ordinals run from least to most complete, with NeedMore as the zero default.
    /// </summary>
    internal enum BlockState
    {
        NeedMore,                 // block not completed, need more input or more output
        BlockDone,                // block flush performed
        FinishStarted,            // finish started, need only more output at next deflate
        FinishDone                // finish done, accept no more input or output
    }
}
