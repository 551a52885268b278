// The engine player's scene table, continued: the Home training screen (the player's totals, three
// rankings of ten rows, the start button) and the main menu's quick game button.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void HomeTraining(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        Btn("PlayNowButton", home.GetComponentInChildren<MainMenu>(true).transform, "Play now", home.GoToQuickGame);

        var s = HomeScreen<TrainingScreen>("TrainingScreen", home.transform, ScreenTypes.Training, "training", header, bottom);
        s.gameObject.AddComponent<EnableAllButtons>();
        var t = s.transform;
        s.scoredGoals = Label("ScoredGoals", t, "");
        s.maxSequece = Label("MaxSequence", t, "");
        s.totalShots = Label("TotalShots", t, "");
        var rows = RankingTabs(t, new[] { "Goals", "Sequence", "Efficiency" }, out s.NavButtons, s.GotoDataIndex, s.PrevRanking, s.NextRanking);
        for (int i = 1; i <= 10; i++)
        {
            var row = Add<RankTrainingItem>("Rank" + i, rows);
            (row.rank, row.club, row.value) = (Label("Position", row.transform, ""), Label("Club", row.transform, ""), Label("Value", row.transform, ""));
        }
        Btn("TrainButton", t, "Start training", s.Train);
    }
}
