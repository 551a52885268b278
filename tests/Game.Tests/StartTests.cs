using AldeTra;
using UnityEngine;
using UnityEngine.SceneManagement;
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
            Assert.True(Core.IsSet);
            Assert.True(Core.main.moss.IsConnected);
            Assert.NotEmpty(Core.main.gameData.goalkeeper);
            Assert.True(GameHarness.Find<LoginController>().isActiveAndEnabled);
        }

        [Fact]
        public void ServerDownShowsTheMaintenancePanel()
        {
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
    }
}
