// The engine player's scene table, continued: the Lobby and Game scenes.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Lobby() => Add<LobbyController>("Lobby", SceneCanvas(), typeof(EnableAllButtons));

    static void Game()
    {
        var canvas = SceneCanvas();
        Add<GameView>("GameView", canvas);
        Add<GameController>("GameController", canvas);
    }
}
