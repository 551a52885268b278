/*
 * Defines serializable training stats and ranking data, plus the training screen that shows them.
 * Init asks TrainingAPI for the stats. Its callback copies the user's totals and three rankings
 * (scored, sequence, efficiency) into _trainingStats and redraws. FillData writes one ranking into
 * the child RankTrainingItem rows, and NextRanking and PrevRanking cycle through the boards,
 * wrapping around at the ends. Train sends a training request; the TRAINING_STARTED reply sets up
 * a training game model and loads the Train scene.
 */
using AldeTra.Interfaces;
using AldeTra;
using UnityEngine;
using UnityEngine.UI;
using System;
using static AldeTra.MossPQ;
using UnityEngine.SceneManagement;

namespace AldeTra
{
    [Serializable]
    public class RankTrainingStatsVO
    {
        public int id_user;
        public string club_name;
        public string code;
        public int id_country;
        /// <summary>
        /// A plain count on the scored and sequence boards. The efficiency board shows it times 100
        /// with a percent sign, so 0.25 becomes "25%".
        /// </summary>
        public float goals;
    }

    [Serializable]
    public class TrainingStatsVO
    {
        [SerializeField]
        public int scored, sequence, shots;
        [SerializeField]
        public RankTrainingStatsVO[] scoredR, sequenceR, efficiencyR;
    }

    public class TrainingScreen : ScreenViewBase, IScreenView
    {
    	[SerializeField]
    	TrainingAPI _api;
    	[SerializeField]
    	TrainingStatsVO _trainingStats = new TrainingStatsVO ();
    	PlayerController _player;
    	RankTrainingItem[] _rankItems;
    	EnableAllButtons _allButtons;
    	Color SelectedStateColor = new Color(1f, 1f, 1f, 1f);
    	Color UnselectedStateColor = new Color(1f, 1f, 1f, 0.4f);
    	int _currentRank;
    	public Button[] NavButtons;
    	public Text scoredGoals, maxSequece, totalShots;
    	MossPQ _moss;

    	public override void Show()
    	{
    		// Init subscribes to user data on the first Show; later Shows subscribe again.
    		if (_initialized)
    			_player.OnUserDataUpdated += UpdateData;
    		base.Show();
    		_moss.messageEvent += OnMessage;
    	}

    	public override void Hide()
    	{
    		base.Hide();
    		// The null checks let Hide run from OnDestroy even when Init never set these fields.
    		if (_player)
    			_player.OnUserDataUpdated -= UpdateData;
    		if (_moss)
    			_moss.messageEvent -= OnMessage;
    	}

    	void OnTrainingStats_callback(TrainingStatsResponseVO response)
    	{
    		if (response.code == 0)
    		{
    			_trainingStats.scored = response.data.userStats.training_scored;
    			_trainingStats.sequence = response.data.userStats.training_sequence;
    			_trainingStats.shots = response.data.userStats.training_total;
    			_trainingStats.efficiencyR = response.data.efficiencyR;
    			_trainingStats.sequenceR = response.data.sequenceR;
    			_trainingStats.scoredR = response.data.scoredR;
    			UpdateData (true);
    		}
    	}

    	void FillData(int boardIndex)
    	{
    		// The rows are gathered only by DisableItems during Init, so nothing is drawn before
    		// the screen is initialized.
    		if (!_initialized)
    		{
    			return;
    		}
    		UpdateNavigation(boardIndex);
    		RankTrainingStatsVO[] rankings;
    		switch (boardIndex)
    		{
    			case 0:
    				rankings = _trainingStats.scoredR;
    				break;
    			case 1:
    				rankings = _trainingStats.sequenceR;
    				break;
    			case 2:
    				rankings = _trainingStats.efficiencyR;
    				break;
    			// Any index outside 0 to 2 falls back to the scored ranking.
    			default:
    				rankings = _trainingStats.scoredR;
    				break;
    		}
    		int index = 0;
    		foreach (RankTrainingStatsVO item in rankings)
    		{
    			// Row i gets position i + 1, the club name and the value formatted for its board.
    			string goals = boardIndex == 2 ? item.goals * 100 + "%" : item.goals + string.Empty;
    			_rankItems[index].SetData(index + 1, item.club_name, goals);

    			if (!_rankItems[index].gameObject.activeSelf)
    			{
    				_rankItems[index].gameObject.SetActive(true);
    			}

    			index++;
    		}
    		// Rows left over from a longer ranking are hidden again.
    		for (; index < _rankItems.Length; index++)
    			_rankItems[index].gameObject.SetActive(false);
    	}

    	void UpdateNavigation(int boardIndex)
    	{
    		for (int i = 0; i < NavButtons.Length; i++)
    		{
    			NavButtons[i].GetComponent<Text>().color = (boardIndex == i) ? SelectedStateColor : UnselectedStateColor;
    		}
    	}

    	void OnDestroy()
    	{
    		Hide();
    	}

    	protected override void Init()
    	{
    		_api = Core.main.API.training;
            _api.GetTrainingStats(OnTrainingStats_callback);
            _player = Core.main.player;
            _player.OnUserDataUpdated += UpdateData;
            DisableItems();
            _allButtons = GetComponent<EnableAllButtons>();
            _moss = Core.main.moss;

            // Draws the labels from whatever _trainingStats holds at this point; the API callback
            // calls UpdateData again once the stats arrive.
            UpdateData(true);
            base.Init();
    	}

    	public void GotoDataIndex(int boardIndex)
    	{
    		_currentRank = boardIndex;
    		FillData(_currentRank);
    		UpdateNavigation(boardIndex);
    	}

    	public void NextRanking()
    	{
    		// Wraps around: with three nav buttons, index 2 goes to 0 here, and PrevRanking takes
    		// 0 to 2.
    		if (_currentRank + 1 > NavButtons.Length - 1)
    			_currentRank = 0;
    		else
    			_currentRank++;

    		FillData(_currentRank);
    	}

    	public void PrevRanking()
    	{
    		if (_currentRank - 1 < 0)
    			_currentRank = NavButtons.Length - 1;
    		else
    			_currentRank--;

    		FillData(_currentRank);
    	}

    	void DisableItems()
    	{
    		// The true argument makes this gather inactive children as well. All rows start
    		// hidden, and FillData shows as many as a ranking needs.
    		_rankItems = GetComponentsInChildren<RankTrainingItem>(true);
    		foreach (RankTrainingItem item in _rankItems)
    		{
    			item.gameObject.SetActive(false);
    		}
    	}

    	void UpdateData(bool success)
    	{
    		if (success)
    		{
    			scoredGoals.text = Core.locale["scored_goals"] + _trainingStats.scored;
    			maxSequece.text = Core.locale["max_sequence"] + _trainingStats.sequence;
    			totalShots.text = Core.locale["total_shots"] + _trainingStats.shots;
    			FillData(0);
    			// Efficiency is scored divided by shots, times 100; for example, 30 of 120 gives
    			// 25. With zero shots the float division gives NaN, or infinity when scored is
    			// above zero, instead of throwing.
    			_player.TrainEfficiency = (float)_trainingStats.scored / _trainingStats.shots * 100f;
    		} else
    		{
    			Log.doLog(this + " UpdateData ERROR!");
    		}
    	}

    	public void Train()
    	{
    		// Every button is locked before the request is sent to the server.
    		_allButtons.off();
    		_moss.TrainingRequest();
    	}

    	private void OnMessage(string command, string message, Moss<PQMossUserVO>.User user)
    	{
    		// Every message is parsed as a MessageModel before the command is checked, including
    		// commands this screen ignores.
    		MessageModel data = JsonUtility.FromJson<MossPQ.MessageModel>(message);
    		switch (command)
    		{
    			case Packets.TRAINING_STARTED:
    				// The training game model takes its keeper id from the reply and its stadium
    				// from the player, and is set before the Train scene loads.
    				Core.main.gameModel = new GameModel() { id_keeper=data.id_keeper, type="training", stadium=_player.Stadium };
    				SceneManager.LoadScene("Train");
    				break;
    		}
    	}

    }
}
