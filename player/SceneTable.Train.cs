// The engine player's scene table, continued: the Train scene (shots at the player's own keeper
// over his stadium, and the end-of-training popup). Its shared pieces are in SceneTable.Match.cs.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the training scene. The stadium goes first, then TrainView with its labels, keeper,
    /// chooser, question view and close button, then the end popup, and finally a TrainController
    /// linked to the finished view.
    /// </summary>
    static void Train()
    {
        var canvas = SceneCanvas();
        // Stadium is called before TrainView is added, so whatever it puts on the canvas comes
        // earlier in child order.
        Stadium(canvas);
        var view = Add<TrainView>("TrainView", canvas);
        var t = view.transform;
        // Translated returns the MultiLangText, which has the key "training". GetComponent<Text>
        // then fetches the Text that was added before it on the same object.
        view.Title = Translated("Title", t, "training").GetComponent<Text>();
        view.Team = Label("Team", t, "");
        view.Score = Label("Score", t, "");
        view.dots = Dots("Dots", t);
        view.bar = TimeBar(t);
        view.keeper = Add<GKAction>("Keeper", t);
        // The chooser is given view.GetNewQuestion as its callback.
        view.AttackSideChooser = AttackChooser(t, view.GetNewQuestion);
        view.QuestionsView = Question(t);
        // btnClose stores the button's GameObject, not the Button.
        view.btnClose = Btn("CloseButton", t, "Finish", view.TrainCloseClicked).gameObject;

        // The popup is built active, with Image and EnableAllButtons added before TrainEndPopup.
        // Its Restart and Exit buttons call the popup's own methods.
        var end = view.trainEndPopup = Add<TrainEndPopup>("TrainEndPopup", t, typeof(Image), typeof(EnableAllButtons));
        var e = end.transform;
        end.roundText = Label("Shots", e, "");
        end.goalsText = Label("Goals", e, "");
        end.efficiencyText = Label("Efficiency", e, "");
        end.totalEfficiencyText = Label("TotalEfficiency", e, "");
        end.bestSeqText = Label("BestSequence", e, "");
        end.bestEverText = Label("BestEver", e, "");
        Btn("RestartButton", e, "Train again", end.RestartClicked);
        Btn("ExitButton", e, "Exit", end.TrainExitClicked);

        // TrainController is added last, as a sibling of TrainView under the canvas, and its view
        // field points to the view built above.
        Add<TrainController>("TrainController", canvas).view = view;
    }
}
