// Stands in for BestHTTP's HTTP client (HTTPRequest, HTTPResponse, HTTPManager, HTTPProxy, the
// logger): a small replacement over System.Net.Http.HttpClient. The reply (and download progress)
// is handed to the game on the frame loop through UnityEngine.EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using BestHTTP.Logger;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist in this stub; BestHTTP's HTTPMethods also has Head, Put, Delete,
    /// Patch and others.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    /// <summary>
    /// BestHTTP also has a Queued state between Initial and Processing; this stub goes straight to
    /// Processing.
    /// </summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public sealed class HTTPProxy
    {
        public Uri Address { get; set; }
        public Credentials Credentials { get; set; }
        public bool IsTransparent { get; set; }

        public HTTPProxy(Uri address, Credentials credentials, bool isTransparent)
        {
            Address = address;
            Credentials = credentials;
            IsTransparent = isTransparent;
        }

        internal IWebProxy ToWebProxy()
        {
            var proxy = new WebProxy(Address);
            if (Credentials != null)
                proxy.Credentials = new NetworkCredential(Credentials.UserName, Credentials.Password);
            return proxy;
        }
    }

    public static class HTTPManager
    {
        static ILogger logger;

        /// <summary>Used by every request and WebSocket that has no proxy of its own.</summary>
        public static HTTPProxy Proxy { get; set; }

        public static ILogger Logger
        {
            get { return logger ?? (logger = new DefaultLogger()); }
            set { logger = value; }
        }
    }

    public sealed class HTTPResponse
    {
        string text;

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
        public string DataAsText { get { return Data == null ? null : (text ?? (text = Encoding.UTF8.GetString(Data))); } }

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }
    }

    public sealed class HTTPRequest
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress;
        public HTTPRequestStates State { get; private set; }
        /// <summary>The failure when State is Error (or a timeout); null otherwise.</summary>
        public Exception Exception { get; private set; }
        /// <summary>Null unless the server answered (State Finished).</summary>
        public HTTPResponse Response { get; private set; }
        public object Tag { get; set; }
        /// <summary>Overrides HTTPManager.Proxy for this request.</summary>
        public HTTPProxy Proxy { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public TimeSpan Timeout { get; set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = method;
            Callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
        }

        /// <summary>Adds a form field; the fields are sent url-encoded as the request body.</summary>
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Task.Run(Run);
            return this;
        }

        internal IWebProxy WebProxy()
        {
            HTTPProxy proxy = Proxy ?? HTTPManager.Proxy;
            return proxy == null ? null : proxy.ToWebProxy();
        }

        async Task Run()
        {
            HTTPRequestStates state;
            using (var timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    IWebProxy proxy = WebProxy();
                    var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout, UseProxy = proxy != null, Proxy = proxy };
                    using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
                    using (var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri))
                    {
                        if (fields.Count > 0 || MethodType == HTTPMethods.Post)
                            message.Content = new FormUrlEncodedContent(fields);
                        using (HttpResponseMessage answer = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, timeout.Token))
                        {
                            byte[] data = await ReadBody(answer, timeout.Token);
                            Response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase ?? string.Empty, data);
                            state = HTTPRequestStates.Finished;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Exception = ex;
                    bool timedOut = timeout.IsCancellationRequested;
                    bool connectTimedOut = !timedOut && (ex is OperationCanceledException || ex.InnerException is TimeoutException);
                    state = timedOut ? HTTPRequestStates.TimedOut : connectTimedOut ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                    HTTPManager.Logger.Exception("HTTPRequest", state + " " + Uri, ex);
                }
            }
            EngineLoop.Post(() =>
            {
                State = state;
                if (Callback != null)
                    Callback(this, Response);
            });
        }

        async Task<byte[]> ReadBody(HttpResponseMessage answer, CancellationToken token)
        {
            long length = answer.Content.Headers.ContentLength ?? -1;
            var body = new MemoryStream();
            var buffer = new byte[16384];
            using (Stream stream = await answer.Content.ReadAsStreamAsync(token))
            {
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    body.Write(buffer, 0, read);
                    long done = body.Length;
                    OnDownloadProgressDelegate progress = OnProgress;
                    if (progress != null)
                        EngineLoop.Post(() => progress(this, done, length < 0 ? done : length));
                }
            }
            return body.ToArray();
        }
    }
}

namespace BestHTTP.Logger
{
    /// <summary>
    /// BestHTTP's ILogger also declares Verbose, Information and Error; this stub has only Warning
    /// and Exception.
    /// </summary>
    public interface ILogger
    {
        /// <summary>Messages below this level are dropped.</summary>
        Loglevels Level { get; set; }
        void Warning(string division, string msg);
        void Exception(string division, string msg, System.Exception ex);
    }

    /// <summary>Writes to the standard error stream; safe from any thread.</summary>
    public sealed class DefaultLogger : ILogger
    {
        public Loglevels Level { get; set; }

        public DefaultLogger() { Level = Loglevels.Warning; }

        void Write(Loglevels level, string division, string msg)
        {
            if (level >= Level)
                System.Console.Error.WriteLine("[BestHTTP] " + level + " [" + division + "] " + msg);
        }

        public void Warning(string division, string msg) { Write(Loglevels.Warning, division, msg); }
        public void Exception(string division, string msg, System.Exception ex) { Write(Loglevels.Exception, division, msg + ": " + (ex == null ? "" : ex.Message)); }
    }
}
