// Test helper: a second player speaking the socket framing of Moss.cs straight to the server
// stand-in (the engine stand-in runs one client per process), for two-player jobs.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Frames go out through Send and are parsed by a background Receive thread into _inbox. Expect
    /// drains the inbox from the test thread, and Dispose aborts the socket, which ends the receive
    /// loop.
    /// </summary>
    public sealed class MossBot : IDisposable
    {
        /// <summary>
        /// Groups 1 to 3 become action, user and message; a fourth section may be present but is
        /// not kept.
        /// </summary>
        static readonly Regex Frame = new Regex("^#MOSS#<!(.+)!>#<!(.+)?!>#<!(.+)?!>#<!(.+)?!>#$");
        readonly ClientWebSocket _ws = new ClientWebSocket();
        readonly BlockingCollection<(string action, string user, string message)> _inbox = new BlockingCollection<(string, string, string)>();
        /// <summary>
        /// Send pre-increments this counter, so the first frame carries 2.
        /// </summary>
        int _request = 1;

        public MossBot(int port, string user, string password)
        {
            // The receive thread starts before the login frames go out, so their replies are
            // queued.
            _ws.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/"), CancellationToken.None).Wait(5000);
            new Thread(Receive) { IsBackground = true }.Start();
            // The password is sent as lowercase hex MD5, both as an argument and as the token.
            string md5 = string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(password)).Select(b => b.ToString("x2")));
            Send("_connect", user, "main", "", user, md5, "{\"method\":\"normal\",\"id\":\"" + user + "\",\"token\":\"" + md5 + "\"}");
            Assert.Equal("ok", Expect("_connect"));
            Send("API_LOGIN", "");
            Expect("API_LOGIN");
        }

        public void Send(string command, params string[] args)
        {
            // Example: with _request at 1, Send("_joinRoom", "championship") writes
            // |#MOSS#<!_joinRoom!>#<!championship!>#<!2!>#|. Several arguments are joined with
            // "&!".
            string text = "|#MOSS#<!" + command + "!>#<!" + string.Join("&!", args) + "!>#<!" + (++_request) + "!>#|";
            _ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        /// <summary>The message of the next frame with this action (others are skipped); fails after 20 s.</summary>
        public string Expect(string action, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            // The remaining time is clamped at zero because a negative timeout other than infinite
            // would throw. Frames with other actions are taken and dropped for good.
            while (_inbox.TryTake(out var f, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
                if (f.action == action) return f.message;
            throw new Xunit.Sdk.XunitException("bot got no " + action);
        }

        void Receive()
        {
            var buffer = new byte[65536];
            var text = new StringBuilder();
            // Any receive failure, the abort in Dispose included, ends the loop and the thread.
            try
            {
                while (_ws.State == WebSocketState.Open)
                {
                    var r = _ws.ReceiveAsync(buffer, CancellationToken.None).Result;
                    // Chunks add up until EndOfMessage, so a frame must finish within one
                    // WebSocket message.
                    text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    if (!r.EndOfMessage) continue;
                    // One message may hold several frames between '|' separators; pieces that do
                    // not match are ignored.
                    foreach (string part in text.ToString().Split('|'))
                    {
                        var m = Frame.Match(part);
                        if (m.Success) _inbox.Add((m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value));
                    }
                    text.Clear();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Aborting the socket ends the receive loop; the thread is a background one either way.
        /// </summary>
        public void Dispose() => _ws.Abort();
    }
}
