#pragma warning disable
namespace BestHTTP.SocketIO
{
    /// <summary>
    /// UnknownTransport is zero, so an unassigned SocketIOErrors reads as that error. No member
    /// means "no error".
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// The transport is not recognised and invalid.
        /// </summary>
        UnknownTransport,
        
        /// <summary>
        /// A invalid sid was parsed from the handshake package.
        /// </summary>
        UnknownSid,

        /// <summary>
        /// Handshake message sent over a new connection.
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// Invalid query parameters.
        /// </summary>
        BadRequest,

        /// <summary>
        /// Other internal error generally fired for unexpected exceptions from inside the plugin.
        /// <seealso cref="Error.Message"/> and <seealso cref="Error.Code"/> will give more info.
        /// </summary>
        Internal,

        /// <summary>
        /// Other user error.
        /// <seealso cref="Error.Message"/> and <seealso cref="Error.Code"/> will give more info.
        /// </summary>
        User,

        /// <summary>
        /// This type of error is coming from the server.
        /// <seealso cref="Error.Code"/> will give access to the error code, <seealso cref="Error.Message"/> may contain additional information.
        /// </summary>
        Custom
    }
}
