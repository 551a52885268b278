using System;
using System.Globalization;
using System.Reflection;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Tasks;
using AldeTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the game's own helper classes carry: credits text, server dates,
    /// password hashes, MossPQ replies and pushes, screen transitions and the on-screen keyboard.</summary>
    public class OwnClassesTests
    {
        [Theory]
        [InlineData("1234567", "1 234 567")]
        [InlineData("-1500.4", "-1 500")]
        [InlineData("999.6", "1 000")]
        [InlineData("0", "0")]
        [InlineData("n/a", "n/a")]
        public void CreditsShowWholeAmountsGroupedByThousands(string value, string shown)
        {
            Assert.Equal(shown, StringUtil.FormatCredits(value));
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return;
            Assert.Equal(shown, StringUtil.FormatCredits(d));
            if (d == Math.Floor(d)) Assert.Equal(shown, ((int)d).FormatCredits());
        }

        /// <summary>Server dates are UTC texts "yyyy-MM-dd HH:mm:ss"; the screens show them in the
        /// player's zone (here UTC+5:30, so 18:30 UTC is 00:00 the next day).</summary>
        [Fact]
        public void ServerDatesShowInThePlayersZone()
        {
            InZone("Asia/Kolkata", () =>
            {
                Assert.Equal(TimeSpan.FromMinutes(330), TimeZoneInfo.Local.BaseUtcOffset);
                var tour = new TournamentVO { gameStart = "2024-05-17 18:30:00" };
                tour.UpdateToCurrentTimeZone();
                Assert.Equal("18/05/2024\n00:00", DateUtil.GetMultilineDate(tour.gameStart, true));
                Assert.Equal("18/05/2024 00:00", DateUtil.GetMultilineDate(tour.gameStart, false));

                var clock = new GameObject("Clock").AddComponent<ServerTime>();
                clock.StartTicking(new DateTimeOffset(2024, 5, 17, 18, 30, 15, TimeSpan.Zero).ToUnixTimeSeconds());
                Assert.Equal("00:00:15", clock.GetTimeLong());
                Assert.Equal("2024/05", clock.GetSeason());
                Assert.InRange(DateUtil.ConvertToTimestamp(DateTime.Now) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);

                Assert.Equal("03/12/2025", DateUtil.GetNewsDate("2025-12-03 10:00:00"));
                Assert.Equal("20-11-2025", DateUtil.ReverseDate(DateUtil.GetDate("2025-11-20 20:00:00")));
            });
            EngineLoop.Reset();
        }

        /// <summary>A reply reaches the request callback as the caller's type; a reply and a push
        /// from another player raise MossPQ's events.</summary>
        [Fact]
        public async Task MossRepliesReachTypedCallbacksAndPushesRaiseEvents()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            MossPQ moss = Core.main.moss;
            GetCreditsResponseVO credits = null;
            bool? replaced = null;
            Moss<PQMossUserVO>.User joined = null;
            moss.GetUserCredits(r => credits = r);
            moss.PlayerUseReplaceQuestion_Evt += ok => replaced = ok;
            moss.PlayerUseReplaceQuestion();   // outside a match: refused
            moss.userJoinRoomEvent += u => joined = u;

            using var bob = new ClientWebSocket();
            await bob.ConnectAsync(new Uri("ws://127.0.0.1:" + game.Port + "/"), default);
            byte[] connect = Encoding.UTF8.GetBytes("|#MOSS#<!_connect!>#<!bob&!main&!&!bob&!bob123&!{}!>#<!2!>#|");
            await bob.SendAsync(connect, WebSocketMessageType.Text, true, default);

            game.RunUntil(() => credits != null && replaced != null && joined != null, "reply, event and push");
            Assert.Equal(25000, credits.data.credits);
            Assert.False(replaced);
            Assert.Equal("2", joined.id);
            Assert.Equal("Bob Rovers", joined.data.clubName);

            // A frame with an empty slot still arrives; a room update moves the player's own room.
            var onMessage = typeof(Moss<PQMossUserVO>).GetMethod("_OnMessage", BindingFlags.NonPublic | BindingFlags.Instance);
            string pushed = null;
            moss.messageEvent += (action, message, user) => pushed = message;
            onMessage.Invoke(moss, new object[] { "#MOSS#<!NEWS!>#<!!>#<!hello!>#<!!>#" });
            Assert.Equal("hello", pushed);
            onMessage.Invoke(moss, new object[] { "#MOSS#<!_updateRoom!>#<!1&;main&;&;on&;1&;{}!>#<!lobby!>#<!0!>#" });
            Assert.Equal("lobby", moss.Room);

            // A pong timeout set twice counts once a second: no disconnect before it runs out.
            bool disconnected = false;
            moss.disconnectEvent += () => disconnected = true;
            moss.PongTimeout = 4;
            moss.PongTimeout = 4;
            game.Wait(3.5);
            Assert.False(disconnected);
        }

        /// <summary>A slide in from the right starts a wide, short, left-anchored label wholly past
        /// the canvas's right edge; a smooth out shrinks away; a fade in starts at the alpha asked for.</summary>
        [Fact]
        public void TransitionsStartOffTheCanvasAndRunTheirWay()
        {
            var canvas = new GameObject("Canvas").AddComponent<CanvasScaler>();
            canvas.referenceResolution = new Vector2(1920, 1080);
            var label = new GameObject("Label").AddComponent<Text>();
            label.transform.SetParent(canvas.transform, false);
            label.rectTransform.anchorMin = label.rectTransform.anchorMax = new Vector2(0, 0.5f);
            label.rectTransform.sizeDelta = new Vector2(600, 40);
            var transition = label.gameObject.AddComponent<TransitionBase>();
            transition.SlideInRight(true, false);
            Assert.Equal(1920 + 300 + 25, label.rectTransform.anchoredPosition.x);

            transition.SmoothOut();
            for (int i = 0; i < 10; i++) EngineLoop.Frame(0.1f);
            Assert.Equal(0, label.rectTransform.localScale.x);
            transition.FadeIn(0.5f, true);
            EngineLoop.Frame(0.1f);
            Assert.InRange(label.color.a, 0.5f, 1f);
            EngineLoop.Reset();
        }

        [Fact]
        public void KeyboardDeleteTakesTheCharacterBeforeTheCaret()
        {
            var keyboard = new GameObject("Keyboard").AddComponent<KeyboardController>();
            var field = keyboard.TargetInput = new GameObject("Field").AddComponent<InputField>();
            field.text = "abc";
            field.caretPosition = 1;
            keyboard.ReceivedString(null, keyboard.DeleteKey);
            Assert.Equal(("bc", 0), (field.text, field.caretPosition));
            keyboard.ReceivedString(null, keyboard.DeleteKey);
            Assert.Equal(("bc", 0), (field.text, field.caretPosition));
            EngineLoop.Reset();
        }

        /// <summary>A data change with no listener raises nothing.</summary>
        [Fact]
        public void AppDataChangeWithNoListenerRaisesNothing() => new AppData().SetData();

        /// <summary>Runs a check with the process's local zone (and the invariant culture) set.</summary>
        static void InZone(string zone, Action check)
        {
            string tz = Environment.GetEnvironmentVariable("TZ");
            CultureInfo culture = CultureInfo.CurrentCulture;
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try { check(); }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
