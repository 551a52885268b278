/*
 * Draws a tournament bracket: one column per round and one TourGameView per game. Each later-round
 * game sits halfway between its two games from the round before, and a line is drawn to them. A
 * coroutine builds the bracket, spread over frames, and _creating marks it as running. A LoadTable
 * call during a build stores the data and starts a waiter that builds once the flag clears. Views
 * already shown are matched by round and game id and get new data instead of being recreated.
 * UpdateScore and UpdateState find a view the same way, and afterwards the content is resized to
 * fit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class TourTableController : PanelView
    {
        public Transform tourGamePrefab;
        public RectTransform tableContent;
        public Color linecolor;
        public RectTransform tourParent;
        public int spacingX;
        /// <summary>
        /// Incremented once per round in every build and never reset here, so it counts across
        /// loads.
        /// </summary>
        private int _rounds;
        /// <summary>
        /// y1 is the y of the game being placed; yMax keeps the y of largest magnitude, the lowest
        /// game, for the content height.
        /// </summary>
        float y1, y2, yMax;
        /// <summary>
        /// Outer index is the round, inner lists hold views in creation order; that order is what
        /// the feeder lookup in AddRoundCollumns indexes.
        /// </summary>
        List<List<TourGameView>> _games;
        private bool _creating;
        /// <summary>
        /// The latest data given to LoadTable, which WaitCoroutine builds from.
        /// </summary>
        private TourTableVO _waitingTableData;

        // Temp
        public string rawDraws = "{\"id_tour\":1,\"state\":1,\"table\":[{\"id_winner\":\"3\",\"user_2\":{\"sponsor\":0,\"associates\":250,\"lastVictories\":1,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"Lena Marsh\",\"prize\":0,\"points\":1000,\"stadium_capacity\":300,\"score\":0,\"id_equipment\":0,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"Lena Marsh\",\"logo\":1,\"stadium\":1,\"id\":\"6\",\"position\":0},\"user_1\":{\"sponsor\":0,\"associates\":241,\"lastVictories\":2,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"Sport Club de Canidelo\",\"prize\":0,\"points\":1141,\"stadium_capacity\":300,\"score\":3,\"id_equipment\":0,\"id_country\":1,\"saves\":0,\"credits\":0,\"name\":\"Tom Reed\",\"logo\":1,\"stadium\":1,\"id\":\"3\",\"position\":0},\"id_tour\":1,\"id_game\":0,\"id_round\":0,\"state\":\"canceled\"},{\"id_winner\":\"2\",\"user_2\":{\"sponsor\":0,\"associates\":250,\"lastVictories\":4,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"SLB\",\"prize\":0,\"points\":1041,\"stadium_capacity\":300,\"score\":3,\"id_equipment\":0,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"Nick Vale\",\"logo\":1,\"stadium\":1,\"id\":\"2\",\"position\":0},\"user_1\":{\"sponsor\":0,\"associates\":276,\"lastVictories\":3,\"keeper\":{\"level\":0,\"name\":\"Rinat\",\"id\":2,\"type\":1},\"club_name\":\"CORINTHIANS SCP\",\"prize\":0,\"points\":1246,\"stadium_capacity\":300,\"score\":0,\"id_equipment\":0,\"id_country\":25,\"saves\":0,\"credits\":0,\"name\":\"Ivan Brook\",\"logo\":1,\"stadium\":1,\"id\":\"5\",\"position\":0},\"id_tour\":1,\"id_game\":1,\"id_round\":0,\"state\":\"canceled\"},{\"id_winner\":\"4\",\"user_2\":{\"sponsor\":0,\"associates\":337,\"lastVictories\":4,\"keeper\":{\"level\":4,\"name\":\"Preud\'Homme\",\"id\":6,\"type\":2},\"club_name\":\"Milheiroense 😎\",\"prize\":0,\"points\":2376,\"stadium_capacity\":15100,\"score\":3,\"id_equipment\":5,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"player4@mail.example\",\"logo\":3,\"stadium\":3,\"id\":\"4\",\"position\":0},\"user_1\":{\"sponsor\":4,\"associates\":352,\"lastVictories\":0,\"keeper\":{\"level\":1,\"name\":\"Zé Gato\",\"id\":3,\"type\":1},\"club_name\":\"Super Vasc??o??as\",\"prize\":0,\"points\":5038,\"stadium_capacity\":1600,\"score\":0,\"id_equipment\":10,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"player1@mail.example\",\"logo\":6,\"stadium\":1,\"id\":\"1\",\"position\":0},\"id_tour\":1,\"id_game\":2,\"id_round\":0,\"state\":\"canceled\"},{\"id_winner\":\"7\",\"user_2\":{\"sponsor\":0,\"associates\":0,\"lastVictories\":0,\"keeper\":\"\",\"prize\":0,\"points\":0,\"stadium_capacity\":0,\"score\":0,\"id_equipment\":\"0\",\"id_country\":0,\"saves\":0,\"credits\":0,\"logo\":0,\"stadium\":0,\"id\":\"0\",\"position\":0},\"user_1\":{\"sponsor\":0,\"associates\":0,\"lastVictories\":0,\"keeper\":\"\",\"prize\":0,\"points\":0,\"stadium_capacity\":0,\"score\":3,\"id_equipment\":\"0\",\"id_country\":0,\"saves\":0,\"credits\":0,\"logo\":0,\"stadium\":0,\"id\":\"7\",\"position\":0},\"id_tour\":1,\"id_game\":3,\"id_round\":0,\"state\":\"ended\"},{\"id_winner\":\"3\",\"user_2\":{\"sponsor\":0,\"associates\":250,\"lastVictories\":4,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"SLB\",\"prize\":700,\"points\":1041,\"stadium_capacity\":300,\"score\":0,\"id_equipment\":0,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"Nick Vale\",\"logo\":1,\"stadium\":1,\"id\":\"2\",\"position\":3},\"user_1\":{\"sponsor\":0,\"associates\":241,\"lastVictories\":3,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"Sport Club de Canidelo\",\"prize\":0,\"points\":1141,\"stadium_capacity\":300,\"score\":3,\"id_equipment\":0,\"id_country\":1,\"saves\":0,\"credits\":0,\"name\":\"Tom Reed\",\"logo\":1,\"stadium\":1,\"id\":\"3\",\"position\":0},\"id_tour\":1,\"id_game\":0,\"id_round\":1,\"state\":\"canceled\"},{\"id_winner\":\"4\",\"user_2\":{\"sponsor\":0,\"associates\":250,\"lastVictories\":2,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"palmirinha\",\"prize\":0,\"points\":1000,\"stadium_capacity\":300,\"score\":0,\"id_equipment\":0,\"id_country\":1,\"saves\":0,\"credits\":0,\"name\":\"sam\",\"logo\":1,\"stadium\":1,\"id\":\"7\",\"position\":0},\"user_1\":{\"sponsor\":0,\"associates\":337,\"lastVictories\":4,\"keeper\":{\"level\":4,\"name\":\"Preud\'Homme\",\"id\":6,\"type\":2},\"club_name\":\"Milheiroense 😎\",\"prize\":0,\"points\":2376,\"stadium_capacity\":15100,\"score\":0,\"id_equipment\":5,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"player4@mail.example\",\"logo\":3,\"stadium\":3,\"id\":\"4\",\"position\":0},\"id_tour\":1,\"id_game\":1,\"id_round\":1,\"state\":\"started\"},{\"id_winner\":\"3\",\"user_2\":{\"sponsor\":0,\"associates\":250,\"lastVictories\":4,\"keeper\":{\"level\":0,\"name\":\"Bogavante\",\"id\":1,\"type\":1},\"club_name\":\"SLB\",\"prize\":700,\"points\":1041,\"stadium_capacity\":300,\"score\":0,\"id_equipment\":0,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"Nick Vale\",\"logo\":1,\"stadium\":1,\"id\":\"2\",\"position\":3},\"user_1\":{\"sponsor\":0,\"associates\":337,\"lastVictories\":4,\"keeper\":{\"level\":4,\"name\":\"Preud\'Homme\",\"id\":6,\"type\":2},\"club_name\":\"Milheiroense 😎\",\"prize\":0,\"points\":2376,\"stadium_capacity\":15100,\"score\":0,\"id_equipment\":5,\"id_country\":140,\"saves\":0,\"credits\":0,\"name\":\"player4@mail.example\",\"logo\":3,\"stadium\":3,\"id\":\"4\",\"position\":0},\"id_tour\":1,\"id_game\":0,\"id_round\":2,\"state\":\"canceled\"}]}";
        /// <summary>
        /// Layout constants: x0 is the first column's x and xGap the distance between columns; y0
        /// is the top y, and ySingle plus yGap is the spacing of first-round games. xPos is
        /// overwritten for each round.
        /// </summary>
        private float x0 = 80;
        private float y0 = -40;
        private float xGap = 700f;
        private float ySingle = 170;
        private float yGap = 120;
        private float xPos = 175;

        void Awake()
        {
            Show();
        }

        /// <summary>
        /// Editor menu entry that parses the sample JSON and loads it like live data.
        /// </summary>
        [ContextMenu("Load test table")]
        public void LoadTestTable()
        {
            TourTableVO t = new TourTableVO();
            t.Parse(rawDraws);
            LoadTable(t);
        }

        /// <summary>
        /// Outside a build, starts one right away; during a build, the data is kept and a waiter is
        /// started instead.
        /// </summary>
        public void LoadTable(TourTableVO data)
        {
            _waitingTableData = data;
            if (!_creating)
                StartCoroutine(AddRoundCollumns(data.tourTable));
            else
            {
                StopCoroutine(WaitCoroutine());
                StartCoroutine(WaitCoroutine());
            }
        }

        /// <summary>
        /// Out-of-range rounds are ignored; the first game in the round with a matching id gets the
        /// score.
        /// </summary>
        public void UpdateScore(int round_id, string game_id, int id_user, int score)
        {
            if (_games == null || _games.Count <= round_id) return;
            List<TourGameView> round = _games[round_id];
            int count = round.Count;
            for (int i = 0; i < count; i++)
            {
                TourGameView g = round[i];
                if (g.IdGame == game_id)
                {
                    g.UpdateScore(id_user, score);
                    break;
                }
            }
        }

        /// <summary>
        /// Scores of -1 (the defaults) or lower leave that side unchanged; the state is applied
        /// after any scores.
        /// </summary>
        public void UpdateState(int round_id, string game_id, string state, int score1 = -1, int score2 = -1)
        {
            if (_games == null || (_games.Count == 0) || _games.Count <= round_id) return;
            List<TourGameView> round = _games[round_id];
            var count = round.Count;
            for (int i = 0; i < count; i++)
            {
                TourGameView g = round[i];
                if (g.IdGame == game_id)
                {
                    if (score1 >= 0)
                        g.UpdateScore1(score1);

                    if (score2 >= 0)
                        g.UpdateScore2(score2);

                    g.UpdateState(state);
                    break;
                }
            }
        }

        /// <summary>
        /// Polls in real time, so a zero time scale does not stall it, then yields the build for
        /// the stored data, or just one frame when there is none.
        /// </summary>
        private IEnumerator WaitCoroutine()
        {
            while (_creating)
                yield return new WaitForSecondsRealtime(0.1f);

            yield return _waitingTableData != null ? AddRoundCollumns(_waitingTableData.tourTable) : null;
        }

        /// <summary>
        /// Each game's y centres it between its two feeders. For example, with ySingle + yGap =
        /// 290, round 1 game 0 sits at -40 - (1 * 290 / 2) = -185, halfway between -40 and -330 for
        /// round 0 games 0 and 1.
        /// </summary>
        IEnumerator AddRoundCollumns(List<List<TourGameVO>> rounds)
        {
            // Set first so LoadTable calls made during this build are routed to the waiter.
            _creating = true;
            // Kept across builds, which lets later loads reuse the views made earlier.
            if (_games == null) _games = new List<List<TourGameView>>();

            int roundCount = rounds.Count;
            for (int i = 0; i < roundCount; i++)
            {
                // Column x grows by xGap per round: round 2 sits at 80 + 2 * 700 = 1480.
                xPos = x0 + xGap * i;
                List<TourGameVO> round = rounds[i];
                // Adds a list only for a round not yet seen.
                if (_games.Count-1 < i)
                    _games.Add(new List<TourGameView>());

                int gameCount = round.Count;
                for (int j = 0; j < gameCount; j++)
                {
                    TourGameVO game = round[j];
                    // Matched by game id within the same round only.
                    TourGameView shownView = _games[i].Find(x => x.IdGame == game.id_game);
                    if (shownView != null)
                    {
                        shownView.SetData(game);
                    }
                    else
                    {
                        // With S = ySingle + yGap = 290, round i starts at y0 - (2^i - 1) * S / 2
                        // and its games are 2^i * S apart. Round 2 game 0 is at -40 - 3 * 290 / 2
                        // = -475, and game 1 is at -475 - 1160 = -1635.
                        y1 = y0 - ((Mathf.Pow(2, i) - 1) * (ySingle + yGap) / 2 + j * (Mathf.Pow(2, i) * (ySingle + yGap)));
                        // All y values are at or below y0, so the largest magnitude is the lowest
                        // game.
                        if (Mathf.Abs(y1) > Mathf.Abs(yMax))
                            yMax = y1;

                        Transform row = Instantiate(tourGamePrefab, transform, false);
                        // Placed at x -2000 for one frame, then moved to its column after the
                        // yield.
                        row.transform.localPosition = new Vector3(-2000, y1, 0);
                        yield return null;

                        row.transform.localScale = Vector3.one;
                        row.transform.localPosition = new Vector3(xPos, y1, 0);
                        TourGameView view = row.GetComponent<TourGameView>();
                        view.SetData(round[j]);

                        _games[i].Add(view);

                        // Jumpy draw fix
                        yield return null;

                        // The view just added at index k links to the previous round's views 2k
                        // and 2k + 1, so the third game (k = 2) joins games 4 and 5. The previous
                        // round must already hold 2k + 2 views, and lines are drawn only for newly
                        // created views.
                        if (i > 0)
                        {
                            List<TourGameView> currentRound = _games[i];
                            int index = currentRound.Count - 1;
                            int feederIndex = 2 * index;
                            yield return view.DrawLine(_games[i - 1][feederIndex].transform.localPosition, _games[i - 1][feederIndex + 1].transform.localPosition, linecolor, "col_" + i + "_g_" + feederIndex);
                        }

                    }
                }
                _rounds++;

                // Wait for next round
                yield return null;
            }

            // Width is the last column's x plus one gap: three rounds give 1480 + 700 = 2180.
            tableContent.SetWidth(xPos + xGap);
            // Height is the lowest game's depth plus yGap plus twice the top margin: yMax -1635
            // gives 1635 + 120 + 80 = 1835.
            tableContent.SetHeight(Mathf.Abs(yMax) + Mathf.Abs(yGap) - y0 * 2f);

            // Only when the content is wider than its parent does SlideX get the negative
            // overflow, parent width minus content width, with 0.6.
            if (tableContent.sizeDelta.x > tourParent.sizeDelta.x)
                tableContent.SlideX(0.6f, tourParent.sizeDelta.x - tableContent.sizeDelta.x, false);

            // End of process
            yield return new WaitForEndOfFrame();
            // Cleared only after the frame ends, which is what lets a waiting WaitCoroutine start
            // its build.
            _creating = false;
        }

        /// <summary>
        /// Editor test: picks a random round, game and side (Random.Range with ints excludes the
        /// upper bound, giving 0 or 1) and gives that user a score of 3; needs at least one round
        /// with games.
        /// </summary>
        [ContextMenu("Text update random score")]
        public void UpdateRandomScore()
        {
            int round = Random.Range(0, _games.Count);
            int game = Random.Range(0, _games[round].Count);
            int winner = Random.Range(0, 2);

            TourGameView view = _games[round][game];
            view.UpdateScore(winner < 1 ? view.Data.user_1.id : view.Data.user_2.id, 3);
        }

        void OnDestroy()
        {
            Clear();
        }

        /// <summary>
        /// Stops every running build or waiter and clears the flag, so no build continues after the
        /// object is destroyed.
        /// </summary>
        void Clear()
        {
            _creating = false;
            StopAllCoroutines();
        }

    }
}
