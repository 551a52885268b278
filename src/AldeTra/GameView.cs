/*
 * Drives the match screen for one game between the player and an opponent, moving through
 * GameState values as the controller calls in and as the bar timer runs out. Show lays out teams,
 * logos, boots and title according to whether the player is first (home). Each round starts with
 * RoundStartAttack or RoundStartDefense. The player's choices and answers go back out through the
 * public Action fields, and SetRoundResult shows the outcome, score and dots. Timed steps use
 * Invoke and a coroutine, which Hide and GameEnd cancel. GameEnd or GameAbort finishes with a
 * summary popup or with a notice that returns to a lobby scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
namespace AldeTra
{
    public class GameView : PanelView
    {
        /// <summary>
        /// Decides what OnEndTimerBar does when the bar's timer runs out.
        /// </summary>
        private GameState _gameState;

        public Image logo1;
        public Image logo2;
        public Text GameTitle;
        public Text Score;
        public Text team1;
        public Text team2;
        public GameBar Bar;
        public ImagePreviewer shoeImage;
        public DotsView dots1;
        public DotsView dots2;

        public QuestionView QuestionsView;
        public GameObject AttackSideChooser;
        public GameObject DefenseSideChooser;

        public GameStartPopup gameStartPopup;
        public GameEndPopup gameEndPopup;
        public GKAction keeper;
        public Button addonButton;
        public Button changeQuestionButton;
        public Text extraTime;
        public Text addonsText;
        public ImagePreviewer shoe1_img;
        public ImagePreviewer shoe2_img;

        /// <summary>
        /// Outgoing requests to the controller. Most are raised through SafeInvoke;
        /// setupRoundAddons is called directly when the answers appear.
        /// </summary>
        public System.Action<int, string> GetQuestionEvent;
        public System.Action<string> ChooseDefenseSideEvent;
        public System.Action<int> AnsweredQuestionEvent;
        public System.Action<int> UseChangeQuestionEvent;
        public System.Action<int> UseAddonEvent;
        public System.Action CancelGameEvent;
        public System.Action<bool> setupRoundAddons;
        public GameObject vuvuzelaPanel;
        public GameObject dogPanel;
        public GameObject preDefChatHome;
        public GameObject preDefChatAway;

        private const string _scoreFormat = "{0} : {1}";
        /// <summary>
        /// Seconds: the answers stay open for 8, and the question alone is shown for 5, which is
        /// also the bar length at the start of each round.
        /// </summary>
        private const float _timeout_general = 8;
        private const float _timeout_question_shown = 5;

        /// <summary>
        /// Either "attack" or "defense". It is set at round start and decides which result sound
        /// plays.
        /// </summary>
        private string _turn;
        private GameModel _data;
        private PlayerController _player;

        /// <summary>
        /// Must run before Show, which reads _data and _player.
        /// </summary>
        public void SetData(GameModel data, PlayerController player)
        {
            _data = data;
            _player = player;
        }

        public override void Show()
        {
            base.Show();
            AudioManager.StopMusic();
            // When _data.first is true the player is home, so team1, logo1 and the home chat
            // preset belong to the player; otherwise the two sides swap.
            preDefChatHome.SetActive(_data.first);
            preDefChatAway.SetActive(!_data.first);

            team1.text = _data.first?_player.ClubName:_data.opponent.club_name;
            team2.text = !_data.first?_player.ClubName:_data.opponent.club_name;

            logo1.sprite = _data.first? Core.main.gameData.GetLogoById(_player.LogoId) : Core.main.gameData.GetLogoById(_data.opponent.logo); 
            logo1.preserveAspect = true;

            logo2.sprite = !_data.first? Core.main.gameData.GetLogoById(_player.LogoId) : Core.main.gameData.GetLogoById(_data.opponent.logo); 
            logo2.preserveAspect = true;
            AttackSideChooser.SetActive(false);
            DefenseSideChooser.SetActive(false);
            QuestionsView.Hide();
            Bar.Show();
            gameStartPopup.Show();
            gameEndPopup.Hide();
            extraTime.gameObject.SetActive(false);
            _gameState = GameState.GAME_START;
            Bar.ShowWaiting();
            dots1.IsOneMode = false;
            dots2.IsOneMode = false;
            // Listeners are cleared before being added, so repeated Show calls leave one handler
            // per button.
            addonButton.onClick.RemoveAllListeners();
            addonButton.onClick.AddListener(OnAddonClick);
            changeQuestionButton.onClick.RemoveAllListeners();
            changeQuestionButton.onClick.AddListener(OnChangeQuestionClick);
            SetShoesUI();
            string title;

            switch (_data.type)
            {
                // Tour titles add the tour name; an unknown type shows a fixed fallback text.
                case "tour": title = MultiLangText.TranslateCapitalize("tour") + " " + _data.tour.name; break;
                case "league": title = MultiLangText.Translate("league_game"); break;
                case "duel": title = MultiLangText.Translate("friendly_game"); break;
                default: title = "game type not found!"; break;
            }
            GameTitle.text = title;

            AudioManager.PlaySound("apito", false, 0);
        }


        /// <summary>
        /// Places the boot images in the home slot (shoe1_img) and the away slot (shoe2_img)
        /// according to _data.first. An id outside the accepted range shows image "0". A looked-up
        /// id with no matching shoe leaves that slot's image as it was.
        /// </summary>
        private void SetShoesUI()
        {
            ShoeResponseModel player_shoe = Core.main.player.ActiveShoe;

            int opponent_shoe = _data.opponent.id_boots;

            AddonModel shoe;
            if (_data.first)
            {
                if (player_shoe!=null && player_shoe.id > 0 && player_shoe.id <= 10)
                {
                    shoe = Core.main.gameData.GetShoeByID(player_shoe.id.ToString());
                    if (shoe != null) { shoe1_img.SetData(shoe.image_id); }
                }
                else
                {
                    shoe1_img.SetData("0");
                }
                if (opponent_shoe > 0 && opponent_shoe <= 10)
                {
                    shoe = Core.main.gameData.GetShoeByID(opponent_shoe.ToString());
                    if (shoe != null) { shoe2_img.SetData(shoe.image_id); }
                }
                else
                {
                    shoe2_img.SetData("0");
                }
            }
            else
            {
                if (player_shoe != null && player_shoe.id > 0 && player_shoe.id <= 10)
                {
                    shoe = Core.main.gameData.GetShoeByID(player_shoe.id.ToString());
                    if (shoe != null) { shoe2_img.SetData(shoe.image_id); }
                }
                else
                {
                    shoe2_img.SetData("0");
                }
                if (opponent_shoe != 0 && opponent_shoe <= 10)
                {
                    shoe = Core.main.gameData.GetShoeByID(opponent_shoe.ToString());
                    if (shoe != null) { shoe1_img.SetData(shoe.image_id); }
                }
                else
                {
                    shoe1_img.SetData("0");
                }
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Stops a pending ShowAswers, so it cannot fire on a hidden view.
            CancelInvoke();
        }

        private void OnDestroy()
        {
            // Destruction goes through Hide, so pending invokes are cancelled.
            Hide();
        }

        protected override void Init()
        {
            base.Init();
            QuestionsView.AnswerEvent += OnAnsweredQuestion;
            // The end-timer listeners are reset before adding, so only OnEndTimerBar reacts to the
            // timer.
            Bar.EndTimer.RemoveAllListeners();
            Bar.EndTimer.AddListener(OnEndTimerBar);
            dots1.ClearData();
            dots2.ClearData();
            Bar.Hide();
        }

        /// <summary>
        /// A timeout picks a default for each state. With no answer it sends answer 0, with no
        /// defense choice it sends "center", and with no attack choice it asks for level 1,
        /// "center". While the question alone is shown, and in any other state, a timeout does
        /// nothing.
        /// </summary>
        private void OnEndTimerBar()
        {
            switch (_gameState)
            {
                case GameState.SHOWING_QUESTION: break;
                case GameState.SHOWING_ANSWERS: OnAnsweredQuestion(0); break;
                case GameState.CHOOSING_DEFENSE_SIDE: ChoseDefense("center"); break;
                case GameState.CHOOSING_ATTACK_LEVEL_SIDE: GetNewQuestion(1, "center"); break;
            }
        }

        private void OnAnsweredQuestion(int ans)
        {
            _gameState = GameState.WAITING_FOR_RESULT;
            Bar.ShowWaiting();
            QuestionsView.Hide();
            AnsweredQuestionEvent.SafeInvoke(ans);
        }

        public void ChoseDefense(string target)
        {
            _gameState = GameState.WAITING_FOR_RESULT;
            Bar.ShowWaiting();
            DefenseSideChooser.SetActive(false);
            // Sides are sent in lower case, so "Left" becomes "left".
            string side = target.ToLower();
            ChooseDefenseSideEvent.SafeInvoke(side);
        }

        public void GetNewQuestion(int level, string side)
        {
            AttackSideChooser.SetActive(false);
            Bar.ShowWaiting();
            _gameState = GameState.WAITING_FOR_QUESTION;
            GetQuestionEvent.SafeInvoke(level, side);
        }

        public void CancelGame()
        {
            CancelGameEvent.SafeInvoke();
        }

        public void GetNewQuestion(string target)
        {
            // target has the form "side,level". For example, "Right,3" gives side "right" and
            // level 3. A level that is not a number logs an error and requests nothing.
            string[] args = target.Split(new[] { ',' });
            string side = args[0].ToLower();
            int level;
            if (Int32.TryParse(args[1], out level))
            {
                GetNewQuestion(level, side);
            }
            else
            {
                Log.doLogError("ERROR PARSING NAME");
            }
        }

        public void SetRoundResult(RoundResultData data, string turn, int round)
        {
            if (QuestionsView.IsShown)
            {
                QuestionsView.Hide();
            }
            AudioManager.PlaySound("ballKick", false, 0);
            _gameState = GameState.SHOWING_RESULT_ANIM;
            AttackSideChooser.SetActive(false);
            DefenseSideChooser.SetActive(false);
            // For example, score1 2 and score2 1 are shown as "2 : 1".
            Score.text = string.Format(_scoreFormat, data.score1, data.score2);
            // A goal adds 2 to the dot row, a miss or a save adds 1, and any other result adds 0.
            int dotValue = 0;
            string suffix;
            switch (data.goal)
            {
                case "goal":
                    dotValue = 2;
                    Bar.ShowGoal();
                    // The suffix follows the attacking side, not the player: it is "_home" when
                    // the home team attacks (player first and attacking, or player second and
                    // defending), and "_opponent" otherwise.
                    suffix = ((_data.first && _turn == "attack") || (!_data.first && _turn == "defense"))?"_home":"_opponent";
                    AudioManager.PlaySound("goal"+suffix, false, 0.5f);
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
                    break;
                case "miss":
                    dotValue = 1;
                    suffix = ((_data.first && _turn == "attack") || (!_data.first && _turn == "defense")) ? "_home" : "_opponent";
                    AudioManager.PlaySound("fail" + suffix, false, 0.5f);
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
                    Bar.ShowFail(keeper.IsPole);
                    break;
                case "defense":
                    suffix = ((_data.first && _turn == "attack") || (!_data.first && _turn == "defense")) ? "_home" : "_opponent";
                    AudioManager.PlaySound("fail" + suffix, false, 0.5f);
                    dotValue = 1;
                    Bar.ShowDefense();
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
                    break;
            }

            // Even rounds go to dots1 and odd rounds to dots2; for example, round 4 goes to dots1
            // and round 5 to dots2.
            if (round % 2 == 0)
            {
                dots1.AddValue(dotValue);
            }
            else
            {
                dots2.AddValue(dotValue);
            }
        }

        internal void HideWrongs(int[] wrongs)
        {
            QuestionsView.HideWrongs(wrongs);
        }

        public void UsedAddon(string addon_name, bool onMe = false)
        {
            if (addonsText)
            {
                // Each addon appends one translated line. This view does not clear the text, so
                // the lines add up over the match.
                addonsText.text += MultiLangText.Translate(onMe? "addon_used_on_me" : "addon_used", new string[] { addon_name }) + "\n";
            }
        }


        public void QuestionReceived(QuestionData data, string turn)
        {
            // Only the attacking side sees the question; on defense the call changes nothing.
            if (turn == "attack")
            {
                Bar.ShowWaiting();
                _gameState = GameState.SHOWING_QUESTION;
                QuestionsView.Show();
                QuestionsView.SetData(data);
                QuestionsView.ShowQuestion();
                // Invoke finds ShowAswers by name, so this string must match the method's
                // spelling.
                Invoke("ShowAswers", _timeout_question_shown);
            }
        }

        private void ShowAswers()
        {
            // Called directly rather than through SafeInvoke, so a handler must be assigned before
            // the answers appear.
            setupRoundAddons(true);
            _gameState = GameState.SHOWING_ANSWERS;
            QuestionsView.ShowAnswers();
            Bar.ShowDefault(_timeout_general);
        }

        public void GameEnd(bool wasCancelled, List<QuestionData> questions)
        {   
            _gameState = GameState.GAME_END;
            // Cancels a pending ShowAswers, so answers cannot appear after the game has ended.
            CancelInvoke();
            if (wasCancelled)
            {
                AudioManager.PlaySound("apito", false, 0);
                Core.notify.Show(NotifyType.Info,
                MultiLangText.Translate("game_canceled"),
                MultiLangText.Translate("game_canceled_text"))
                .OnCloseEvent += OnCancelClosedEvent;
            }
            else
            {
                StartCoroutine(ShowGameEndDialog(questions));
            }
        }

        public void GameAbort()
        {
            _gameState = GameState.GAME_END;
            CancelInvoke();
            AudioManager.PlaySound("apito", false, 0);
            Core.notify.Show(NotifyType.Info,
            MultiLangText.Translate("game_canceled"),
            MultiLangText.Translate("game_aborted_text"))
            .OnCloseEvent += OnCancelClosedEvent;
        }

        private IEnumerator ShowGameEndDialog(List<QuestionData> questions)
        {
            // The 1-second wait leaves the final round's result on screen before the whistle and
            // the summary popup.
            yield return new WaitForSeconds(1);
            AudioManager.PlaySound("apito", false, 0);
            Bar.ShowEndGame();
            gameEndPopup.Show(questions.ToArray(), _data.type);
        }

        private void OnCancelClosedEvent(IPopup popup)
        {
            // Clears the global game model. It then loads TourLobby when the game type contains
            // "tour", and Lobby otherwise.
            Core.main.gameModel = null;
            if (!_data.type.Contains("tour"))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("TourLobby");
            }
            
        }

        private void RoundStartCommon(int round)
        {
            // The start popup is hidden at round 0, but only if it is still shown.
            if (round == 0 && gameStartPopup.IsShown)
            {
                gameStartPopup.Hide();
            }
            // Round 10 starts extra time: the banner appears, all of its transitions play, and
            // both dot rows switch to IsOneMode. After that, every even round above 10 (12, 14,
            // and so on) clears both rows, so each pair of rounds starts with fresh dots.
            if (round == 10)
            {
                extraTime.gameObject.SetActive(true);
                TransitionBase[] transitions = extraTime.GetComponents<TransitionBase>();
                for (int i = 0; i < transitions.Length; ++i)
                {
                    transitions[i].Play();
                }
                dots1.IsOneMode = true;
                dots2.IsOneMode = true;
            }
            else if (round > 10 && (round % 2) == 0)
            {
                dots1.ClearData();
                dots2.ClearData();
            }
            Bar.ShowDefault(_timeout_question_shown);
        }

        public void RoundStartDefense(int round)
        {
            _turn = "defense";
            RoundStartCommon(round);
            int keeper_equipment_id = _player.GetEquipmentId();
            // Defense shows the player's own keeper, passing the keeper type id minus 1.
            keeper.updateGK((_player.Keeper.id_type - 1), _player.KeeperId ,keeper_equipment_id, AddonsGameHelper.HideGoalkeeper(_player.Addons)); 
            _gameState = GameState.CHOOSING_DEFENSE_SIDE;
            DefenseSideChooser.SetActive(true);
            keeper.standBy();
        }
        public void RoundStartAttack(int round)
        {
            _turn = "attack";
            RoundStartCommon(round);
            // Attack shows the opponent's keeper. The type minus 1 is floored at 0 and the
            // equipment id is floored at 1, so type 0 gives 0 and equipment 0 gives 1.
            keeper.updateGK(System.Math.Max(0, (_data.opponent.keeper.type - 1)), _data.opponent.keeper.id, System.Math.Max(_data.opponent.id_equipment, 1), AddonsGameHelper.HideGoalkeeper(_data.opponent.id_addons));
            _gameState = GameState.CHOOSING_ATTACK_LEVEL_SIDE;

            AttackSideChooser.SetActive(true);
            keeper.standBy();
        }

        public void UpdateAddonButton(bool value)
        {
            addonButton.interactable = value;
        }
        private void OnAddonClick()
        {
            // Uses the first joker addon the player holds; with none, the click does nothing. Both
            // addon buttons raise UseAddonEvent with the addon type id.
            foreach (AddonResponseModel addon in _player.Addons)
            {
                if (AddonsGameHelper.IsJoker(addon.id_addon_type))
                {
                    UseAddonEvent.SafeInvoke(addon.id_addon_type);
                    return;
                }
            }
        }

        public void UpdateChangeQuestionButton(bool value)
        {
            changeQuestionButton.interactable = value;
        }

        private void OnChangeQuestionClick()
        {
            // Uses the first replace addon in the player's list, through the same UseAddonEvent as
            // the joker button.
            foreach (AddonResponseModel addon in _player.Addons)
            {
                if (AddonsGameHelper.IsReplace(addon.id_addon_type))
                {
                    UseAddonEvent.SafeInvoke(addon.id_addon_type);
                    return;
                }
            }
        }
    }
}
