// The engine player's scene table, continued: the Train scene.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Train()
    {
        var canvas = SceneCanvas();
        Add<TrainView>("TrainView", canvas);
        Add<TrainController>("TrainController", canvas);
    }
}
