// Server stand-in (not the game's real server): the HTTP and WebSocket host on 127.0.0.1.
// One port serves /status, /jsons/<lang>/data.json, /sponsors/<image>, POST /api/ and the socket.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace ServerStandIn
{
    /// <summary>
    /// Start opens the listener, and AcceptLoop hands each request to Handle on its own task.
    /// Socket upgrades go to RunSocket, which opens a Session with _server, passes it each whole
    /// text message and always closes it when the socket ends. Other requests get one full reply
    /// from Answer, and an unknown path, method or language gets 404. Every known sponsor image is
    /// the same blank PNG, built once by MakePng with CRC-checked chunks. Dispose stops listening
    /// before it closes the sessions.
    /// </summary>
    public class StandInServer : IDisposable
    {
        readonly HttpListener _http = new HttpListener();
        readonly State _state;
        readonly Server _server;
        static readonly byte[] BlankPng = MakePng(8, 8);

        public StandInServer(int port, int minVersion = 1)
        {
            _state = State.Load(Path.Combine(Path.GetDirectoryName(typeof(State).Assembly.Location), "data", "seed.json"));
            _server = new Server(_state, minVersion);
            _http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public IEnumerable<string> Languages { get { return _state.Languages; } }

        public void Start()
        {
            _http.Start();
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            if (!_http.IsListening) return;
            _http.Stop();
            _server.CloseAll();
            _http.Close();
        }

        async Task AcceptLoop()
        {
            while (_http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _http.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        async Task Handle(HttpListenerContext ctx)
        {
            try
            {
                if (ctx.Request.IsWebSocketRequest) { await RunSocket(ctx); return; }
                string path = ctx.Request.Url.AbsolutePath, method = ctx.Request.HttpMethod;
                Match json = Regex.Match(path, "^/jsons/([^/]+)/data\\.json$");
                Match sponsor = Regex.Match(path, "^/sponsors/([^/]+)$");
                if (method == "GET" && path == "/status") Answer(ctx, 200, "text/plain", "1");
                else if (method == "GET" && json.Success && _state.Languages.Contains(json.Groups[1].Value))
                    Answer(ctx, 200, "application/json", _state.DataJson());
                else if (method == "GET" && sponsor.Success && _state.HasSponsorImage(WebUtility.UrlDecode(sponsor.Groups[1].Value)))
                    Answer(ctx, 200, "image/png", BlankPng);
                else if (method == "POST" && (path == "/api/" || path == "/api")) Answer(ctx, 200, "application/json", Api(ctx.Request));
                else Answer(ctx, 404, "text/plain", "not found");
            }
            catch (Exception e) { Server.Log("http error: " + e.Message); }
        }

        // Api.doCall's url-encoded form POST (only PurchasesAPI's PayPal actions use it).
        string Api(HttpListenerRequest req)
        {
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            return _server.Api(form);
        }

        // For tests only: marks a PayPal order paid (credits given, "paypalbuy" pushed); false if
        // the order is unknown or already paid. Nothing else ever pays an order.
        public bool MarkOrderPaid(string orderId) { return _server.MarkOrderPaid(orderId); }

        static void Answer(HttpListenerContext ctx, int status, string type, string text)
        {
            Answer(ctx, status, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        static void Answer(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        async Task RunSocket(HttpListenerContext ctx)
        {
            WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
            Session session = new Session(ws, ctx.Response.Abort);
            _server.Open(session);
            byte[] buffer = new byte[16384];
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    MemoryStream text = new MemoryStream();
                    WebSocketReceiveResult r;
                    do
                    {
                        r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (r.MessageType == WebSocketMessageType.Close) break;
                        text.Write(buffer, 0, r.Count);
                    } while (!r.EndOfMessage);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    _server.Receive(session, Encoding.UTF8.GetString(text.ToArray()));
                }
                if (ws.State == WebSocketState.CloseReceived)
                    await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception) { }     // the socket ended (closed, aborted or broken)
            finally
            {
                _server.Close(session);
                ws.Dispose();
            }
        }

        // A blank (white) RGBA PNG, built here so no image file is shipped.
        static byte[] MakePng(int w, int h)
        {
            byte[] raw = new byte[h * (1 + w * 4)];
            for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (1 + w * 4) == 0 ? 0 : 255);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian((uint)w).Concat(BigEndian((uint)h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((uint)data.Length));
            s.Write(typed);
            s.Write(BigEndian(~crc));
        }

        static byte[] BigEndian(uint v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }
    }
}
