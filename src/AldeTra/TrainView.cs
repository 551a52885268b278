/*
 * Runs the training screen as a loop of rounds driven by _gameState. RoundStart shows the attack
 * side chooser with a 5-second bar. A choice, or a timeout that picks level 1 center, requests a
 * round through GetTrainingRound. QuestionReceived shows the question and, after 5 seconds, the
 * answers with an 8-second bar. The clicked answer goes out through AnsweredQuestionEvent together
 * with the chosen side. SetRoundResult updates the score, dots and keeper animation, then
 * schedules the next RoundStart 5 seconds later. TrainEnd cancels pending invokes and opens the
 * end popup, and closing asks for confirmation before FinishTrainingEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace AldeTra
{
	public class TrainView : PanelView
	{
		public Text Title;
		public Text Score;
		public Text Team;

        public DotsView dots;
        public GameBar bar;

        public GameObject AttackSideChooser;

        public Action<int> GetTrainingRound;
		public Action<int, string> AnsweredQuestionEvent;
		public Action FinishTrainingEvent;
        public GKAction keeper;

        public QuestionView QuestionsView;

        public TrainEndPopup trainEndPopup;

        public GameObject btnClose, btnJoker;

        private GameState _gameState;
		private int _id_keeper;
		private PlayerController _player;
		/// <summary>
		/// The side chosen in GetNewQuestion, held until the answer is sent so that
		/// AnsweredQuestionEvent can pair it with the answer index.
		/// </summary>
		private string _side;

        /// <summary>
        /// A translation key, not a format string; the translation receives goals and sequence as
        /// its two arguments.
        /// </summary>
        private const string _scoreFormat = "train_score_format";
		private const float _timeout_general = 8;
		private const float _timeout_question_shown = 5;
		
		public void SetData(int id_keeper, PlayerController player)
		{
			_id_keeper = id_keeper;
			_player = player;
		}

		public override void Show()
		{
			base.Show();
            AudioManager.StopMusic();
            bar.Show();

            Team.text = _player.ClubName;

            AttackSideChooser.SetActive(false);
            QuestionsView.Hide();

            Score.text = MultiLangText.Translate(_scoreFormat, new string[] {"0", "0" });

            AttackSideChooser.SetActive(false);
            dots.IsOneMode = false;
            bar.ShowWaiting();
			_gameState = GameState.GAME_START;
            


            trainEndPopup.Hide();
			RoundStart();
		}

		public override void Hide()
		{
			base.Hide();
			CancelInvoke();
		}

		private void OnDestroy()
		{
			Hide();
		}
		
		protected override void Init()
		{
			base.Init();
			QuestionsView.AnswerEvent += OnAnsweredQuestion;
			bar.EndTimer.RemoveAllListeners();
			bar.EndTimer.AddListener(OnEndTimerBar);
			// The keeper is set up from _player here, so SetData must already have run when Init
			// is called.
			int keeper_equipment_id = _player.GetEquipmentId();
			keeper.updateGK((_player.Keeper.id_type - 1), _player.Keeper.id, keeper_equipment_id , AddonsGameHelper.HideGoalkeeper(_player.Addons));
			dots.ClearData();
			bar.Hide();
		}

		private void OnEndTimerBar()
        {
            switch (_gameState)
            {
                case GameState.SHOWING_QUESTION: break;
                // An expired answer timer sends nothing here, so the answers stay open until one
                // is clicked.
                case GameState.SHOWING_ANSWERS: break;
                // A timeout during the side choice defaults to level 1, "center".
                case GameState.CHOOSING_ATTACK_LEVEL_SIDE: GetNewQuestion(1, "center"); break;
            }
        }

        private void OnAnsweredQuestion(int ans)
        {
			_gameState = GameState.WAITING_FOR_RESULT;
			bar.ShowWaiting();
			QuestionsView.Hide();
			AnsweredQuestionEvent.SafeInvoke(ans, _side);
        }

        public void GetNewQuestion(int level, string side)
        {
            AttackSideChooser.SetActive(false);
			bar.ShowWaiting();
            _side = side;
			_gameState = GameState.WAITING_FOR_QUESTION;
			GetTrainingRound.SafeInvoke(level);
        }

        public void GetNewQuestion(string target)
        {
            // target has the form "side,level"; for example, "Left,2" gives side "left" and level
            // 2. A level that is not a number logs an error and requests nothing.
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

        public void SetRoundResult(RoundResultData data, int goals, int round, int sequence)
        {
            if (QuestionsView.IsShown)
            {
                QuestionsView.Hide();
            }
			_gameState = GameState.SHOWING_RESULT_ANIM;
            AttackSideChooser.SetActive(false);
			AudioManager.PlaySound("ballKick", false, 0);
			Score.text = MultiLangText.Translate(_scoreFormat, new string[] { goals.ToString(), sequence.ToString()});
            // A goal adds 2 dots, a miss or a save adds 1, and any other result adds 0.
            int dotValue = 0;
			switch (data.goal)
			{
				case "goal":
					dotValue = 2;
                    bar.ShowGoal();
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
					break;
				case "miss":
                    dotValue = 1;
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
                    bar.ShowFail(keeper.IsPole);
					break;
				case "defense":
					dotValue = 1;
					bar.ShowDefense();
                    keeper.initAnimation(data.defense_side, data.attack_side, data.level, data.goal);
					break;
			}
            dots.AddValue(dotValue);
			// Schedules the next round by method name after 5 s; Hide and TrainEnd cancel it
			// through CancelInvoke.
			Invoke("RoundStart", _timeout_question_shown);
		}

		public void CancelGame()
		{
			FinishTrainingEvent.SafeInvoke();
		}



		public void QuestionReceived(QuestionData data)
		{			
            bar.ShowWaiting();
			_gameState = GameState.SHOWING_QUESTION;
			QuestionsView.Show();
			QuestionsView.SetData(data);
			QuestionsView.ShowQuestion();
			// Invoke finds ShowAswers by name, so this string must match the method's spelling.
			Invoke("ShowAswers", _timeout_question_shown);
		}

		public void TrainEnd(int rounds, int goals, int saves, int sequence, int best)
		{
			_gameState = GameState.GAME_END;
			// Cancels a pending RoundStart or ShowAswers, so no new round starts after the end.
			CancelInvoke();
			AudioManager.PlaySound("apito", false, 0);
			bar.ShowEndGame();

            // With rounds equal to 0, the efficiency is 0.
            trainEndPopup.Show(rounds, goals, rounds == 0 ? 0 : ((float)goals / rounds) * 100, sequence, best);
        }

		public void RoundStart()
		{
			
			// Called from Show and from the Invoke scheduled in SetRoundResult.
			_gameState = GameState.CHOOSING_ATTACK_LEVEL_SIDE;
            AttackSideChooser.SetActive(true);
			bar.ShowDefault(_timeout_question_shown);
            keeper.standBy();
        }

        public void TrainCloseClicked()
        {
            // Only confirming the popup ends the training; cancelling leaves the session running.
            PopUpOkCancel alert = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("game_cancel"), MultiLangText.Translate("game_cancel_confirm")) as PopUpOkCancel;
            alert.OnOkEvent += OnCloseGameConfirm;
        }

        private void OnCloseGameConfirm(IPopup popup)
        {
            // Hides the close and joker buttons so they cannot be used again while the training
            // finishes.
            btnClose.gameObject.SetActive(false);
            btnJoker.gameObject.SetActive(false);
            FinishTrainingEvent.SafeInvoke();
        }

        private void ShowAswers()
		{
			_gameState = GameState.SHOWING_ANSWERS;
			QuestionsView.ShowAnswers();
			bar.ShowDefault(_timeout_general);
		}

    }
}
