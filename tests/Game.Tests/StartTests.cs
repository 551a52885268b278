/*
 * Start-up tests, each building its own GameHarness and disposing it at the end. They boot the
 * client either against the server the harness starts or with no server at all. They then check
 * the core services, the maintenance and version panels, and settings saved to PlayerPrefs that
 * win over the file after a relaunch. Most tests drive scenes through the harness, while the file
 * tests build FileManager and FileController directly and count their events.
 */
using System.Linq;
using AldeTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchLoadsDataConnectsAndShowsTheLoginScreen()
        {
            using var game = new GameHarness();
            game.Boot();
            // Boot has by now created the core, connected the socket and loaded game data such as
            // the goalkeepers.
            Assert.True(Core.IsSet);
            Assert.True(Core.main.moss.IsConnected);
            Assert.NotEmpty(Core.main.gameData.goalkeeper);
            Assert.True(GameHarness.Find<LoginController>().isActiveAndEnabled);
        }

        [Fact]
        public void ServerDownShowsTheMaintenancePanel()
        {
            // No server is started, so the client stays in CoreSetup and shows the maintenance
            // panel instead of moving on.
            using var game = new GameHarness(startServer: false);
            SceneManager.LoadScene("CoreSetup");
            game.RunUntil(() => Core.Instance && Core.Instance.maintenancePanel.activeSelf, "maintenance panel");
            Assert.Equal("CoreSetup", SceneManager.GetActiveScene().name);
        }
    
        [Fact]
        public void LoginWithASeededUserLoadsHomeWithTheClub()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            Assert.True(Core.main.player.IsLoggedIn);
            Assert.Equal("Alice United", Core.main.player.ClubName);
        }

        [Fact]
        public void ClientBelowTheServersVersionShowsTheVersionError()
        {
            // Edits the settings so the client's appVersion is 0, which is below what the server
            // accepts.
            using var game = new GameHarness(settingsEdit: "\"appVersion\": 0");
            game.Boot();
            var login = GameHarness.Find<LoginController>();
            game.RunUntil(() => login.versionErrorPanel.activeSelf, "version error panel");
        }

        /// <summary>J05: the settings panel saves the socket settings to PlayerPrefs "Settings",
        /// which the next start prefers to the file.</summary>
        [Fact]
        public void SettingsPanelSavesSettingsThatTheNextStartPrefers()
        {
            using var game = new GameHarness();
            // Kept so the wait below can tell when CoreSetup has replaced the settings.
            CoreSettings before = Core.settings;
            SceneManager.LoadScene("CoreSetup");
            game.RunUntil(() => Core.settings != before, "settings loaded");
            var info = GameHarness.Find<AppInfo>();
            // Init has to run before Show opens the panel.
            info.Init();
            info.Show(true);
            info.SettingsButton.onClick.Invoke();
            var keepAlive = info.ConfigsPanel.GetComponentsInChildren<SettingInput>().Single(i => i.Key == "KeepAliveTime").GetComponent<InputField>();
            // "30" is the KeepAliveTime as loaded, before the edit.
            Assert.Equal("30", keepAlive.text);
            keepAlive.text = "45";
            info.ConfigsPanel.GetComponent<ConfigsPanel>().SaveButton.onClick.Invoke();
            // Saving closes the configs panel.
            Assert.False(info.ConfigsPanel.gameObject.activeSelf);

            // Prefs survive the relaunch, so the next boot reads the saved settings instead of the
            // file.
            game.Relaunch(keepPrefs: true);
            game.Boot();
            Assert.True(Core.Instance.PlayerPrefsSettings);
            Assert.Equal(45, Core.settings.Sockets.KeepAliveTime);
        }

        /// <summary>The data batch counts its twelve files, failed ones too, and fires LoadedEvent
        /// once, as a data load (not the settings load).</summary>
        [Fact]
        public void DataBatchFiresOnceWhenEveryFileIsCountedEvenFailedOnes()
        {
            using var game = new GameHarness(startServer: false);
            var file = new FileManager(new GameObject("Loader").AddComponent<VersionText>());
            var fired = new System.Collections.Generic.List<(bool, bool)>();
            file.LoadedEvent += (ok, core) => fired.Add((ok, core));
            // Init loads the settings and fires once with (true, true).
            file.Init("en");
            game.RunUntil(() => fired.Count == 1, "settings");
            // The data batch for language "xx" fires a second time, with (true, false), once every
            // file has been counted.
            file.LoadJsonFiles("xx", "http://127.0.0.1:" + game.Port + "/jsons/");
            game.RunUntil(() => fired.Count == 2, "data batch");
            Assert.Equal(new[] { (true, true), (true, false) }, fired);
            // The sentences stay empty while the keeper data did load, so a failed file did not
            // stop the batch.
            Assert.Equal("", file.Sentences());
            Assert.NotEmpty(file.KeeperData());
        }

        /// <summary>A file list goes on past a file that fails and completes.</summary>
        [Fact]
        public void FileListGoesOnPastAFailedFileAndCompletes()
        {
            using var game = new GameHarness();
            game.Boot();
            var files = new GameObject("Files").AddComponent<FileController>();
            // One frame runs so the new component has started before it is used.
            EngineLoop.Frame(0.1f);
            int completed = 0;
            files.onListComplete.AddListener(m => completed++);
            string url = "http://127.0.0.1:" + game.Port + "/jsons/en/", dir = Application.persistentDataPath + "/";
            // The missing file comes first, so a single completion plus a saved data.json proves
            // the list went on past it.
            files.downloadFileList(new System.Collections.Generic.List<DownloadVO> { new DownloadVO(url, dir, "missing.json"), new DownloadVO(url, dir, "data.json") });
            game.RunUntil(() => completed == 1, "list complete");
            Assert.True(System.IO.File.Exists(dir + "data.json"));
        }
    }
}
