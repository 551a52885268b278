/*
 * Shared declarations for the HTTP library: the protocols it supports, the IProtocol contract, the
 * causes for retrying a request, and the callback signatures used across a request's life.
 * Progress callbacks report byte counts as long, so totals beyond the range of int fit.
 */
#pragma warning disable

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(BestHTTP.ConnectionBase conn);

    /// <summary>
    /// Supported protocols.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }

    /// <summary>
    /// Implemented by protocol handlers, which report closure through IsClosed and process pending
    /// work in HandleEvents.
    /// </summary>
    public interface IProtocol 
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }

    public delegate void OnBeforeHeaderSendDelegate(BestHTTP.HTTPRequest req);
    /// <summary>
    /// This is the one delegate in this file with a return value: the handler gets the original
    /// request, the response and the target Uri, and returns a bool.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response, System.Uri redirectUri);
    public delegate void OnDownloadProgressDelegate(BestHTTP.HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnHeaderEnumerationDelegate(string header, System.Collections.Generic.List<string> values);
    public delegate void OnRequestFinishedDelegate(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response);
    public delegate void OnUploadProgressDelegate(BestHTTP.HTTPRequest originalRequest, long uploaded, long uploadLength);
}
