// The engine player's scene table, continued: the TourLobby scene.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void TourLobby() => Add<TourLobbyController>("TourLobby", SceneCanvas(), typeof(EnableAllButtons));
}
