// Stands in for BestHTTP's WebSocket client: a small replacement over
// System.Net.WebSockets.ClientWebSocket. A worker task connects and reads text frames; OnOpen,
// OnMessage, OnClosed and OnError are handed to the game on the frame loop (EngineLoop.Post).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Open builds one ClientWebSocket and starts Run on a worker; Send and Close queue their
    /// socket calls through After under sendLock, so each call waits for the one before it. Finish
    /// lets only the first ending through (a failed send, a close frame or a broken read) and
    /// disposes the socket on the frame loop. Once Close has been called, failures count as a
    /// normal close.
    /// </summary>
    public sealed class WebSocket
    {
        readonly Uri uri;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly object sendLock = new object();
        ClientWebSocket socket;
        Task sending = Task.CompletedTask;
        volatile bool closeRequested;
        int finished;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        /// <summary>The upgrade request: its Proxy and ConnectTimeout are used by Open.</summary>
        public HTTPRequest InternalRequest { get; private set; }
        /// <summary>Milliseconds between keep-alive frames; read by Open when StartPingThread is set.</summary>
        public int PingFrequency { get; set; }
        public bool StartPingThread { get; set; }

        public bool IsOpen
        {
            get { ClientWebSocket s = socket; return s != null && s.State == WebSocketState.Open && !closeRequested; }
        }

        public WebSocket(Uri uri)
        {
            this.uri = uri;
            InternalRequest = new HTTPRequest(uri);
        }

        public void Open()
        {
            if (socket != null)
                return;
            socket = new ClientWebSocket();
            System.Net.IWebProxy proxy = InternalRequest.WebProxy();
            if (proxy != null)
                socket.Options.Proxy = proxy;
            if (StartPingThread && PingFrequency > 0)
                socket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(PingFrequency);
            Task.Run(Run);
        }

        public void Send(string message)
        {
            if (!IsOpen)
            {
                HTTPManager.Logger.Warning("WebSocket", "Send called while the socket is not open");
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            lock (sendLock)
                sending = After(sending, () => socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, cancel.Token));
        }

        /// <summary>Starts the closing handshake; OnClosed follows when it ends (or after 5 s).</summary>
        public void Close()
        {
            if (closeRequested || socket == null)
                return;
            closeRequested = true;
            if (socket.State != WebSocketState.Open)
            {
                cancel.Cancel();
                return;
            }
            lock (sendLock)
                sending = After(sending, () => socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None));
            cancel.CancelAfter(5000);
        }

        async Task After(Task previous, Func<Task> next)
        {
            try { await previous; } catch { }
            try { await next(); }
            catch (Exception ex) { if (!closeRequested) Finish(ex, 0, null); }
        }

        async Task Run()
        {
            try
            {
                using (var connect = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token))
                {
                    connect.CancelAfter(InternalRequest.ConnectTimeout);
                    await socket.ConnectAsync(uri, connect.Token);
                }
                EngineLoop.Post(() => { if (OnOpen != null) OnOpen(this); });

                var buffer = new byte[16384];
                var message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == WebSocketState.CloseReceived)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        Finish(null, (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty), result.CloseStatusDescription ?? string.Empty);
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    // Binary messages are gathered and then dropped; this stub has no counterpart
                    // of BestHTTP's OnBinary event.
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                        EngineLoop.Post(() => { if (OnMessage != null) OnMessage(this, text); });
                    }
                    message.SetLength(0);
                }
            }
            catch (Exception ex)
            {
                if (closeRequested)
                    Finish(null, (ushort)WebSocketCloseStatus.NormalClosure, "Closed by the client");
                else
                    Finish(ex, 0, null);
            }
        }

        /// <summary>Hands exactly one of OnClosed / OnError to the game, whichever ends the socket first.</summary>
        void Finish(Exception error, ushort code, string reason)
        {
            if (Interlocked.Exchange(ref finished, 1) == 1)
                return;
            if (error != null)
                HTTPManager.Logger.Exception("WebSocket", uri.ToString(), error);
            EngineLoop.Post(() =>
            {
                socket.Dispose();
                if (error != null) { if (OnError != null) OnError(this, error); }
                else if (OnClosed != null) OnClosed(this, code, reason);
            });
        }
    }
}
