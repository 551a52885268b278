/*
 * Runs one match on the client by passing server events from the MossPQ connection to the GameView
 * and turning view input into server calls. Init stores shared objects and subscribes to both
 * sides. It then tells the server the player is ready and starts a 15-second timer that aborts the
 * match unless a round starts first. Each round flows through the round start, question and result
 * handlers, and the stored turn string decides whether the player is attacking or defending.
 * Addons are applied once at the first round, and the joker or replace usable can be spent once
 * per match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldeTra
{
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Turn values sent by the server in round messages; handlers compare msg.turn and the
		/// stored turn against these.
		/// </summary>
		public const string ATTACK_TURN = "attack";
		public const string DEFENSE_TURN = "defense";

        public GameView view;

		MossPQ _moss;

		public int id;
		public int round;
		public int score1;
		public int score2;
		/// <summary>
		/// Turn of the current round, set on each round start and read by the question and result
		/// handlers and by question requests from the view.
		/// </summary>
		public string turn;

		private GameModel _gameModel;
		private bool _initialized = false;
		/// <summary>
		/// Side chosen with the last question request during an attack; it is sent back with the
		/// shot in View_OnAttackAnsweredEvent.
		/// </summary>
		private string _side;

		/// <summary>
		/// Questions received while attacking, in order; each round result fills in the last one,
		/// and the whole list goes to the view at game end.
		/// </summary>
		List<QuestionData> _myQuestions;

		PlayerController _player;

		/// <summary>
		/// Own addons that the helper applied automatically at the first round; their sounds replay
		/// on each defense result.
		/// </summary>
		List<AddonModel> _usedAutoAddons;
		
		private bool _creatingGame;
		private bool _addonsSetUp = false;

		bool _gameStarted;


		private void Start()
		{
			// Init is public and may already have run from elsewhere; the flag keeps the
			// subscriptions from being added twice.
			if(!_initialized)
				Init();

			Core.notify.HideAll();

            view.Show();

			AudioManager.PlaySound("public", true);
		}

		public void Init()
		{
			_initialized	 	= true;
			_moss               = Core.main.moss;
			_gameModel 			= Core.main.gameModel;
			_gameStarted = false;

			// Falls back to a scene search when no view was assigned in the inspector.
			if(!view)
				view = FindObjectOfType<GameView>();

			_player = Core.main.player;


			view.SetData(_gameModel, _player);

			// Subscribing also marks the player ready and starts the abort timer, so it comes
			// after the view has its data.
			AddListeners();

			_myQuestions = new List<QuestionData>();

		}
		/// <summary>
		/// Set once a joker or replace succeeds; from then on SetupUsables returns at once, so the
		/// usable buttons stay off for the rest of the match.
		/// </summary>
		bool _usableUsed = false;

        void OnSetupAddons(bool active)
        {
            SetupUsables(active);
        }

        /// <summary>
        /// With active true, each owned addon turns on the button of its kind, so a player owning
        /// only a joker gets the joker button but not the change-question button; with false both
        /// buttons are turned off.
        /// </summary>
        void SetupUsables(bool active)
        {
            if (_usableUsed)
                return;
            if (active)
            {
                AddonResponseModel[] addons = Core.main.player.Addons;
                for (int i = 0, il = addons.Length; i < il; i++)
                {
                    if (AddonsGameHelper.IsJoker(addons[i].id_addon_type))
                    {
                        view.UpdateAddonButton(true);
                    }
                    if (AddonsGameHelper.IsReplace(addons[i].id_addon_type))
                    {
                        view.UpdateChangeQuestionButton(true);
                    }
                }
            }
            else
            {
                view.UpdateAddonButton(false);
                view.UpdateChangeQuestionButton(false);
            }
        }

        /// <summary>
        /// Runs only once per controller, on the first round start. It applies the player's own
        /// automatic addons and lists them in the view, then applies each nonzero, auto-usable
        /// opponent addon to this player.
        /// </summary>
        void SetupAddons()
		{
			if(_addonsSetUp)
				return;
			
			_addonsSetUp = true;

			_usedAutoAddons = AddonsGameHelper.SetupGame(Core.main.player.Addons, _gameModel.opponent.id, _player.Division);
			for (int i = 0, il = _usedAutoAddons.Count; i < il; i++) {
                view.UsedAddon(_usedAutoAddons[i].name);
            }

            if (Core.main.gameModel.opponent.id_addons != null)
            {
                for (int i = 0; i < Core.main.gameModel.opponent.id_addons.Length; i++)
                {
                    if (Core.main.gameModel.opponent.id_addons[i] != 0 
                        && AddonsGameHelper.IsAddonAutoUsable((AddonType)Core.main.gameModel.opponent.id_addons[i]))
                    {
                        UseAddonOnMe(Core.main.gameModel.opponent.id_addons[i]);
                    }
                }
            }
		}

		/// <summary>
		/// Applies an addon that acts on this player and shows its name; vuvuzela and dog barking
		/// also open their overlay panels, which nothing in this class closes.
		/// </summary>
		public void UseAddonOnMe(int id)
		{
			AddonsGameHelper.UseAddonInMe (id);
			AddonModel addon = Core.main.gameData.GetAddonByType (id);

			if(addon != null)
			{
				view.UsedAddon(addon.name, true);
			}

			if(AddonsGameHelper.IsVuvuzela(id))
			{
				view.vuvuzelaPanel.SetActive(true);
			}
			
			if(AddonsGameHelper.IsDogBarking(id))
			{
				view.dogPanel.SetActive(true);
			}
		}
						
		/// <summary>
		/// Only joker and replace ids do anything; other ids are ignored. The request goes to the
		/// server, and the id is kept in the helper so the view can show the addon's name.
		/// </summary>
		private void UseAddonOnOpponent(int id)
		{
			if(AddonsGameHelper.IsJoker(id))
			{
				AudioManager.PlaySound("addon");

				_moss.PlayerUseJoker();
				AddonsGameHelper.CurrentAddonID = id;

				OnUsedAddonOnOpponent();
            }
            else if (AddonsGameHelper.IsReplace(id))
            {
                AudioManager.PlaySound("addon");
                _moss.PlayerUseReplaceQuestion();
                AddonsGameHelper.CurrentAddonID = id;

                OnUsedAddonOnOpponent();
            }
		}

		void OnUsedAddonOnOpponent(object[] args = null)
		{
			// An id of zero or less means no addon was recorded, so nothing is shown.
			if (AddonsGameHelper.CurrentAddonID > 0) 
            {
				AddonModel addon = Core.main.gameData.GetAddonByType (AddonsGameHelper.CurrentAddonID);
				if (addon != null) 
                {
					view.UsedAddon(addon.name, false);
				}
			}			
		}

		private void OnDestroy()
		{
			AddonsGameHelper.Clear ();

			AudioManager.StopAll();
			RemoveListeners();
		}


		private void AddListeners()
		{
			if(!_initialized) return;

			_moss.messageEvent      += OnMessage;
			_moss.closeEvent        += OnClose;
			_moss.errorEvent        += OnError;

			// The change-question button uses the same handler as the addon button;
			// UseAddonOnOpponent tells the two apart by id.
			view.AnsweredQuestionEvent += View_OnAttackAnsweredEvent;
			view.GetQuestionEvent += View_OnGetQuestionEvent;
			view.ChooseDefenseSideEvent += View_OnChoseSideEvent;
			view.UseAddonEvent += View_OnUseAddonEvent;
			view.CancelGameEvent += View_OnCancelGame;
			view.UseChangeQuestionEvent += View_OnUseAddonEvent;
            view.setupRoundAddons += OnSetupAddons;

			_moss.GameRoundStart_Evt += OnGameRoundStart_Handler;
			_moss.GameRoundGetQuestion_Evt += OnGameRoundGetQuestion_Handler;
			_moss.GameRoundResult_Evt += OnGameRoundResult_Handler;
			_moss.PlayerUseJoker_Evt += OnPlayerUseJoker_Handler;
			_moss.PlayerUseReplaceQuestion_Evt += OnPlayerUseReplaceQuestion_Handler;
			_moss.GameEnd_Evt += OnGameEnd_Handler;


			_moss.PlayerUseAddon_Evt += PlayerUserAddon_Handler;

			// Ready is sent only after every handler is attached, so no server event that follows
			// it is missed.
			_moss.PlayerSetAsReady ();

            // Unity calls AutoCancelGame by name after 15 seconds unless CancelInvoke stops it;
            // the first round start, the game end and RemoveListeners all cancel it.
            Invoke("AutoCancelGame", 15f);
        }
        
		private void PlayerUserAddon_Handler(AddonResponseModel response)
		{
			UseAddonOnMe(response.id_addon_type);
		}

		private void OnGameStart_Handler(GameModel model)
		{
			if(_gameModel.type == "tour" && Core.main.tourModel != null && !_creatingGame && model.id_tour == Core.main.tourModel.id_tour)
			{
				StartCoroutine(LoadGame(model));
			}
		}

		private void OnGameEnd_Handler(GameEndData msg)
		{
			CancelInvoke("AutoCancelGame");
			// The end data is stored on the model for later screens; a status equal to the
			// canceled string marks the game as cancelled.
			_gameModel.gameEndData = msg;

			GameEnd(_gameModel.gameEndData.status == GameEndData.GameStatus.CANCELED);
		}

		private void OnPlayerUseReplaceQuestion_Handler(bool sucess)
		{
            if (sucess)
			{
				// The buttons are switched off before the flag is set, because SetupUsables
				// returns early once the flag is true.
				SetupUsables(false);
				_usableUsed = true;
            }
		}

		private void OnPlayerUseJoker_Handler(QuestionData reply)
		{
            if (reply.sucess)
			{
				SetupUsables(false);
                _usableUsed = true;

                // The joker reply carries the wrongs that the view hides.
                view.HideWrongs(reply.wrongs);
			}
		}

		private void OnGameRoundStart_Handler(MossPQ.MessageModel msg)
		{
			// Only the first round start cancels the handshake timer.
			if (!_gameStarted) {
				_gameStarted = true;
				CancelInvoke("AutoCancelGame");
			}

			round = msg.round;
			turn = msg.turn;
            SetupAddons();
            // Usables start each round off and come back on only when the view raises
            // setupRoundAddons with true.
            SetupUsables(false);
            switch(msg.turn)
			{
				case ATTACK_TURN:
                    view.RoundStartAttack(round);
					break;
				case DEFENSE_TURN:
					view.RoundStartDefense(round);
					SetupUsables(false);
                    break;
			}
		}	

		private void OnGameRoundGetQuestion_Handler(MossPQ.MessageModel msg)
		{
			QuestionData question = new QuestionData()
			{
				question = msg.question,
				level = msg.level,
				ans0 = msg.ans0,
				ans1 = msg.ans1,
				ans2 = msg.ans2,
				ans3 = msg.ans3
			};
			
			// Only questions this player attacks with are kept for the end-of-game summary.
			if(turn == GameController.ATTACK_TURN)
			{
				_myQuestions.Add(question);
			}

			view.QuestionReceived(question, turn);
		}

		private void OnGameRoundResult_Handler(MossPQ.MessageModel msg)
		{
			int sco1, sco2;
			// A score that fails to parse leaves the previous value in both the field and the
			// model.
			if(int.TryParse(msg.score1, out sco1))
				score1 = _gameModel.score1 = sco1;
			
			if(int.TryParse(msg.score2, out sco2))
				score2 = _gameModel.score2 = sco2;

			// Fills in the answer texts of the latest attack question by index: for answer 2 and
			// correct 0 it stores ans2 and ans0, and a negative answer is stored as "N/A".
			if(turn == GameController.ATTACK_TURN && _myQuestions.Count > 0)
			{
				QuestionData question = _myQuestions[_myQuestions.Count-1];
				string[] answers = new string[]{question.ans0, question.ans1, question.ans2, question.ans3};
				question.answer = msg.answer >= 0 ? answers[msg.answer]: "N/A";
				question.correct = answers[msg.correct];
                _myQuestions[_myQuestions.Count - 1] = question;
			}

			if(turn == GameController.DEFENSE_TURN)
			{
				// Relies on SetupAddons having filled _usedAutoAddons at the first round start.
				for (int i = 0, il = _usedAutoAddons.Count; i < il; i++)
				{
					AddonsGameHelper.PlayAddonSound(_usedAutoAddons[i].type, false);
				}
			}

			view.SetRoundResult(
			    new RoundResultData()
			    {
			        score1 = msg.score1,
			        score2 = msg.score2,
			        attack_side = msg.attack_side,
			        defense_side = msg.defense_side,
			        goal = msg.goal,
			        answer = msg.answer.ToString(),
			        correct = msg.correct,
			        level = msg.level
			    }
                , turn
				, round
			    );
		}

		/// <summary>
		/// Taken when no round starts in time, either through the 15-second timer or a handshake
		/// timeout message; it refreshes credits and stats and lets the view show the abort.
		/// </summary>
		private void AutoCancelGame()
		{
			AnalyticsController.ThrowHandShakeFail();
			Core.main.API.user.GetCredits();
			_player.ReloadStatsData();
			view.GameAbort();
		}

		private void RemoveListeners()
		{
			// The timer is cancelled even when Init never ran.
			CancelInvoke("AutoCancelGame");

			if (!_initialized)
				return;

			// Removing a handler that was never added has no effect in C#, so this may run again
			// from OnDestroy after a confirmed cancel.
			if (_moss)
            {
                _moss.messageEvent  -= OnMessage;
                _moss.closeEvent    -= OnClose;
                _moss.errorEvent    -= OnError;
				_moss.GameRoundStart_Evt -= OnGameRoundStart_Handler;
				_moss.GameRoundGetQuestion_Evt -= OnGameRoundGetQuestion_Handler;
				_moss.GameRoundResult_Evt -= OnGameRoundResult_Handler;
				_moss.PlayerUseJoker_Evt -= OnPlayerUseJoker_Handler;
				_moss.GameEnd_Evt -= OnGameEnd_Handler;
				_moss.PlayerUseReplaceQuestion_Evt -= OnPlayerUseReplaceQuestion_Handler;
                _moss.PlayerUseAddon_Evt -= PlayerUserAddon_Handler;
            }
            view.AnsweredQuestionEvent  -= View_OnAttackAnsweredEvent;
			view.GetQuestionEvent  -= View_OnGetQuestionEvent;
			view.ChooseDefenseSideEvent  -= View_OnChoseSideEvent;
			view.UseAddonEvent  -= View_OnUseAddonEvent;
			view.CancelGameEvent -= View_OnCancelGame;
			view.UseChangeQuestionEvent -= View_OnUseAddonEvent;
			view.setupRoundAddons -= OnSetupAddons;
		}

		public void GameEnd(bool wasCancelled=false)
		{
			Core.main.API.user.GetCredits();

			_player.ReloadStatsData();

			view.GameEnd(wasCancelled, _myQuestions);
		}

		private void View_OnAttackAnsweredEvent(int answer)
		{
			// Sends the answer with the current round and the side stored when the question was
			// requested.
			_moss.RoundShootResult(answer, round, _side);

			SetupUsables(false);
		}

		private void View_OnCancelGame()
		{
			// The cancel reaches the server only after the player confirms in the popup.
			PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("game_cancel"), MultiLangText.Translate("game_cancel_confirm"), false) as PopUpOkCancel;
			popup.OnOkEvent += OnCloseGameConfirm;
		}

		private void OnCloseGameConfirm(IPopup popup)
		{			
			_moss.GameCancel();			
			// The shared model is cleared, but the _gameModel field still holds it, so the type
			// check below works; a null or empty type, or one without "tour", returns to the
			// normal lobby.
			Core.main.gameModel = null;
			RemoveListeners();
			if (string.IsNullOrEmpty(_gameModel.type) || !_gameModel.type.Contains("tour"))
			{
				SceneManager.LoadScene("Lobby");
			}
			else
			{
				SceneManager.LoadScene("TourLobby");
			}
		}

		private void View_OnGetQuestionEvent(int level, string side)
		{
			Log.doLog("Get question : "+level+" , "+side);
			// Question requests outside an attack turn are ignored.
			if(turn == GameController.ATTACK_TURN)
			{
				_side = side;
				_moss.RoundGetQuestion(level);
            }
		}

		private void View_OnChoseSideEvent(string side)
		{
			_moss.RoundSideResult(round, side);
		}

		private void View_OnUseAddonEvent(int addonID)
		{
			UseAddonOnOpponent(addonID);
		}

		private void OnError(string error)
		{
			Log.doLog("TODO: ON ERROR!");
		}

		private void OnClose()
		{
			Log.doLog("TODO: ON CLOSE!");
		}	
		
		/// <summary>
		/// Stores the model globally, waits one frame, then loads the game scene.
		/// </summary>
		protected virtual IEnumerator LoadGame(GameModel model)
		{
			_creatingGame = true;
			Core.main.gameModel = model;

			yield return null;

			SceneManager.LoadScene("Game");
		}


		private void OnMessage(string command, string message, Moss<PQMossUserVO>.User user)
		{
		    switch(command)
		    {			
				// Prize data is parsed into the tour model only for tour games with a tour model
				// present.
				case "TOUR_PRIZE":
					if(_gameModel.type.Contains("tour") && Core.main.tourModel != null)
					{
						Core.main.tourModel.myPrize = JsonUtility.FromJson<TourPrizeVO>(message);						
					}
					break;

                // A handshake timeout from the server takes the same abort path as the local
                // timer.
                case "GAME_HANDSHAKE_TIMEOUT":
                    AutoCancelGame();
                    break;
			}
		}
	}

	[Serializable]
	public class MossGetQuestionData
	{
		public int level;
		public string lang;
	}

	[Serializable]
	public class MossRoundShootResultData
	{
		public int round;
		public int answer;
		public string side;
	}

	/// <summary>
	/// Question as received from the server; answer and correct are filled with answer texts after
	/// the round result, and wrongs is what a joker reply passes to the view to hide.
	/// </summary>
	[Serializable]
	public class QuestionData
	{
		public int code;
		public int level;
		public string question;
		public string ans0;
		public string ans1;
		public string ans2;
		public string ans3;
		public string correct;
		public string answer;
		public int[] wrongs;
        /// <summary>
        /// A code of zero means the server accepted the request.
        /// </summary>
        public bool sucess
		{
			get
			{
				return code == 0;
			}
		}
	}

	/// <summary>
	/// Round outcome passed to the view; the scores stay strings as received, and answer is the
	/// answer index turned to text.
	/// </summary>
	[Serializable]
	public class RoundResultData
	{
		public string score1;
		public string score2;
        
        public string goal;
        public string answer;
        public string attack_side;
        public string defense_side;
		public int correct;
		public int level;
	}

	[Serializable]
	public class GameEndData
	{
		/// <summary>
		/// Status strings compared against GameEndData.status; C# string equality compares content,
		/// not reference.
		/// </summary>
		public class GameStatus
		{
            public static string STARTED = "started";
			public static string ENDED = "ended";
            public static string CANCELED = "canceled";
        }

		public int score;
		public int scoreOp;
		public int saves;
		public int savesOp;
		public int credits;
		public int assistance;
		public int rounds;
		public int points;
		public int pointsDif;
		public int pointsOp;
		public int pointsDifOp;
		public int profit;
		public string status;
	}

}
