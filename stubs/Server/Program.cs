// Server stand-in (not the game's real server): command line entry.
// dotnet run --project stubs/Server -- [--port N] [--min-version N]; runs until killed.
using System;
using System.Threading;
using ServerStandIn;

int port = 8090, minVersion = 1;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") port = int.Parse(args[++i]);
    else if (args[i] == "--min-version") minVersion = int.Parse(args[++i]);
}

using var server = new StandInServer(port, minVersion);
server.Start();
string root = "http://127.0.0.1:" + port + "/";
Console.WriteLine("Server stand-in serving on " + root + " (minimum client version " + minVersion + "):");
Console.WriteLine("  GET  " + root + "status");
Console.WriteLine("  GET  " + root + "jsons/<lang>/data.json   (languages: " + string.Join(", ", server.Languages) + ")");
Console.WriteLine("  GET  " + root + "sponsors/<image>");
Console.WriteLine("  POST " + root + "api/");
Console.WriteLine("  WebSocket ws://127.0.0.1:" + port + "/");
Thread.Sleep(Timeout.Infinite);
