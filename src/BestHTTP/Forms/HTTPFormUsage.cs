#pragma warning disable



namespace BestHTTP.Forms
{
    /// <summary>
    /// Available form usages.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// The Plugin select one of the available form contents automatically.
        /// </summary>
        Automatic,
        /// <summary>
        /// File content will be added as a URL-Encoded content.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// File content will be added as a Multipart entry.
        /// </summary>
        Multipart,

        /// <summary>
        /// File content will be added as a RAW-JSon content.
        /// </summary>
        RawJSon,

        /// <summary>
        /// File content will be added as a <see cref="UnityEngine.WWWForm"/> instance.
        /// </summary>
        Unity
    }
}
