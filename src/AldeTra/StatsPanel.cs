/*
 * Copies a user's statistics into labelled rows. Counts are converted with ToString, the win
 * percentage is passed through as given, and the four notable-game rows show the text from each
 * result's GetGameResult(true).
 */
using UnityEngine;
using AldeTra;

namespace AldeTra
{
    public class StatsPanel : MonoBehaviour
    {
        public PairedLabel Ranking;
        public PairedLabel Played;
        public PairedLabel Wins;
        public PairedLabel Lost;
        public PairedLabel PercentWins;

        public PairedLabel MostGoals;
        public PairedLabel LessGoals;
        public PairedLabel BiggestWin;
        public PairedLabel BiggestLost;

        public PairedLabel PlayedSeasons;
        public PairedLabel WonSeasons;
        public PairedLabel PlayedTournaments;
        public PairedLabel WonTournaments;



        /// <summary>
        /// Every label field must be assigned, since each one is written without a check; there is
        /// no partial or fallback display.
        /// </summary>
        public void SetData(UserStatsVO stats)
        {
            Ranking.SetValue(stats.ranking.ToString());
            Played.SetValue(stats.played.ToString());

            Wins.SetValue(stats.matches_win.ToString());
            Lost.SetValue(stats.matches_lost.ToString());
            PercentWins.SetValue(stats.win_percent);

            // The best and worst games are result objects rather than numbers, so they are
            // rendered through GetGameResult instead of ToString.
            MostGoals.SetValue(stats.most_goals.GetGameResult(true));
            LessGoals.SetValue(stats.least_goals.GetGameResult(true));
            BiggestWin.SetValue(stats.big_win.GetGameResult(true));
            BiggestLost.SetValue(stats.big_lose.GetGameResult(true));

            PlayedSeasons.SetValue(stats.seasons_played.ToString());
            WonSeasons.SetValue(stats.seasons_won.ToString());
            PlayedTournaments.SetValue(stats.tours_played.ToString());
            WonTournaments.SetValue(stats.tours_won.ToString());
        }
    }
}
