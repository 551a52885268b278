// Test helper: the server stand-in on a loopback port of its own, the engine stand-in reset, settings
// pointed at that port through PlayerPrefs "Settings" (which Core prefers), the player's scene table,
// and a frame loop that runs until a condition holds.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AldeTra;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class GameHarness : IDisposable
    {
        public readonly int Port = FreePort();
        public StandInServer Server;

        readonly string _settingsEdit;

        // HTTP replies come through the thread pool; frames outrun a pool that adds threads slowly.
        static GameHarness() { ThreadPool.SetMinThreads(32, 32); }

        public GameHarness(bool startServer = true, string settingsEdit = null)
        {
            _settingsEdit = settingsEdit;
            Relaunch();
            if (startServer) { Server = new StandInServer(Port); Server.Start(); }
            Scenes.Register();
        }

        /// <summary>A new start of the app against the same server, as another player's device
        /// (fresh PlayerPrefs) or, with keepPrefs, as the same device started again.</summary>
        public void Relaunch(bool keepPrefs = false)
        {
            EngineLoop.Reset();
            string dir = AppContext.BaseDirectory;
            Application.dataPath = dir;
            Application.streamingAssetsPath = Path.Combine(dir, "StreamingAssets");
            if (keepPrefs) return;
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
            string settings = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "settings.json")).Replace("8090", Port.ToString());
            PlayerPrefs.SetString("Settings", _settingsEdit == null ? settings : settings.Replace("\"appVersion\": 1", _settingsEdit));
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs frames of 0.1 s of game time until the condition holds; fails after 20 s of real time.</summary>
        public void RunUntil(Func<bool> condition, string what, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
                EngineLoop.Frame(0.1f);
                Thread.Sleep(2);
            }
        }

        public void Boot(string scene = "Intro")
        {
            SceneManager.LoadScene("CoreSetup");
            RunUntil(() => SceneManager.GetActiveScene().name == scene, "scene " + scene);
            EngineLoop.Frame(0.1f);
        }

        /// <summary>Boots, then logs in through the login screen's own fields and button method.</summary>
        public void LoginAs(string user, string password, string scene = "Home")
        {
            Boot();
            var login = Find<LoginController>();
            login.username.text = user;
            login.password.text = password;
            login.DoLogin();
            RunUntil(() => SceneManager.GetActiveScene().name == scene, "scene " + scene);
            EngineLoop.Frame(0.1f);
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public void Dispose()
        {
            EngineLoop.Reset();
            Server?.Dispose();
        }
    }

    /// <summary>Test helpers: open a Home screen, run frames, press buttons as a person would
    /// (only usable ones), answer popups and read the server stand-in's state.</summary>
    static class HomeUi
    {
        public static T Open<T>(this GameHarness game, ScreenTypes type) where T : Component
        {
            GameHarness.Find<HomeController>().NavigateTo(type);
            game.Wait(1);
            return GameHarness.Find<T>();
        }

        public static void Wait(this GameHarness game, double seconds)
        {
            for (double t = 0; t < seconds; t += 0.1) { EngineLoop.Frame(0.1f); System.Threading.Thread.Sleep(20); }
        }

        // Waits, as a person would, for the button to be usable (at least a frame: a popup wires
        // its buttons in Start).
        public static void Press(this GameHarness game, Button button)
        {
            EngineLoop.Frame(0.1f);
            game.RunUntil(() => button.isActiveAndEnabled && button.interactable, button.name + " to be usable", 5);
            button.onClick.Invoke();
            game.Wait(1);
        }

        /// <summary>The newest open NotifyController popup of type T.</summary>
        public static T Popup<T>() where T : PopUpOk => Core.notify.GetComponentsInChildren<T>().LastOrDefault();

        /// <summary>The newest notice's text, once one is open.</summary>
        public static string Notice(this GameHarness game)
        {
            game.RunUntil(() => Popup<PopUpOk>() != null, "a notice", 5);
            return Popup<PopUpOk>().messageHolder.text;
        }

        public static void Ok(this GameHarness game)
        {
            game.Notice();
            game.Press(Popup<PopUpOk>().okButton);
        }

        public static State State(this GameHarness game) =>
            (State)typeof(StandInServer).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);

        // Marked labels fade from red back to white over 8 s.
        public static bool Marked(ErrorLabel label) => label.GetComponent<Text>().color.g < 0.5f;
    }
}
