/*
 * Runs a training session. The view requests rounds and submits answers, which are forwarded to
 * the MossPQ connection. Server messages come back through OnMessage, which counts rounds, goals
 * and saves and hands questions and results to the view. Init must run before listeners are
 * attached, and Start calls it if needed. Listeners are removed on TRAINING_FINISH and again in
 * OnDestroy.
 */
using System;
using UnityEngine;

namespace AldeTra
{
[Serializable]
public class TrainingFinishData
{
	public int rounds;
	public int goals;
	public int saves;
}

public class TrainController : MonoBehaviour
{
	public const string ATTACK_TURN = "attack";
    public const string DEFENSE_TURN = "defense";

	public TrainView view;
	public int round;
	public int score;
	
	private bool _initialized;
	
	private MossPQ _moss;
	private int _level;
	private int _goals;
	private int _saves;
	/// <summary>
	/// Starts at -1 so the first TRAINING_ROUND brings it to 0, making the round number sent with
	/// answers zero-based.
	/// </summary>
	private int _rounds = -1;
	
	private void Start()
	{
		if(!_initialized)
			Init();
		
		Core.notify.HideAll();
		view.Show();
	}
	
	public void Init()
	{
		_initialized = true;
        
		_moss = Core.main.moss;

		if(!view) view = FindObjectOfType<TrainView>();
        
		view.SetData(Core.main.gameModel.id_keeper, Core.main.player);
		
		AddListeners();
	}
	
	void OnDestroy()
	{
		AudioManager.StopAll();
		RemoveListeners();
	}
	
	private void AddListeners()
	{
		if(!_initialized) return;
		
		_moss.messageEvent += OnMessage;
		_moss.closeEvent += OnClose;
		_moss.errorEvent += OnError;
		
		view.AnsweredQuestionEvent += View_OnAnsweredEvent;
		view.GetTrainingRound += View_OnGetTrainingRound;
		view.FinishTrainingEvent += View_OnFinish;
	}
	
	private void RemoveListeners()
	{
		// The guard keeps a destroy before Init from touching the unset _moss. Removing handlers
		// twice is harmless, because removing an absent delegate does nothing.
		if (!_initialized) return;
		
		_moss.messageEvent -= OnMessage;
		_moss.closeEvent -= OnClose;
		_moss.errorEvent -= OnError;
        
		view.AnsweredQuestionEvent -= View_OnAnsweredEvent;
		view.GetTrainingRound -= View_OnGetTrainingRound;
		view.FinishTrainingEvent -= View_OnFinish;
	}

	private void View_OnGetTrainingRound(int level)
	{
		_moss.TrainingRound(level);
	}

	private void View_OnAnsweredEvent(int answer, string side)
	{
		_moss.TrainingRoundResult(answer, side, _rounds);
	}
	
	private void View_OnFinish()
	{
		// After reporting totals, the connection rejoins the "main" room.
		_moss.TrainingFinish(_rounds, _goals, _saves);
		
		_moss.JoinRoom("main");
	}
	
	private void OnError(string error)
	{
		Log.doLog("TODO: ON ERROR!");
	}
	
	private void OnClose()
	{
		Log.doLog("TODO: ON CLOSE!");
	}
	
	private void OnMessage(string command, string message, MossPQ.User user)
	{
		MossPQ.MessageModel data = JsonUtility.FromJson<MossPQ.MessageModel>(message);
		
		switch(command)
		{
			case "TRAINING_STARTED":
                
				break;
			
			case "TRAINING_ROUND":
				_rounds++;
				
				var question = new QuestionData
				{
					question = data.question,
					level = data.level,
					ans0 = data.ans0,
					ans1 = data.ans1,
					ans2 = data.ans2,
					ans3 = data.ans3
				};
                
				view.QuestionReceived(question);
				break;
			
			case "TRAINING_ROUND_RESULT":

				// A goal value of "goal" counts a goal and "defense" counts a save; any other
				// value counts neither.
				if(data.goal == "goal")
					_goals++;
				else if(data.goal == "defense")
					_saves++;
				
				view.SetRoundResult(new RoundResultData
				                    {
					                    goal = data.goal,
					                    attack_side = data.attack_side,
				                        level = data.level,
					                    defense_side = data.defense_side
				                    }, _goals, round, data.sequence);
				break;
			
			case "TRAINING_FINISH":
				// Unsubscribes before ending, so later server messages no longer reach this
				// controller.
				RemoveListeners();
				view.TrainEnd(data.rounds, data.goals, data.saves, data.sequence, data.best_sequence);
				break;
		}		
	}
}
}
