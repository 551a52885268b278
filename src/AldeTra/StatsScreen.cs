/*
 * The stats screen hides its results list and disables buttons until the user's stats are loaded.
 * It requests them once when they are not yet loaded, then fills each results row and the stats
 * panel.
 */
using AldeTra.Interfaces;
using UnityEngine;

namespace AldeTra
{
	public class StatsScreen : ScreenViewBase, IScreenView
	{
		public GameObject ListHolder;
		public StatsPanel statsPanel;
		public SeasonsPopUp SeasonsPopUp;

		private StatsAPI _api;
		private EnableAllButtons _allButtons;
		private PlayerController _player;

		private LastResultsListItem[] _resultsListItems;

		public override void Show()
		{
			base.Show();
			ListHolder.SetActive (false);
			_allButtons.off ();

			if(!_player.UserStats.IsDataLoaded){
				// Removing before adding keeps a single subscription when Show runs again before
				// the data arrives.
				_player.OnUserStats -= OnStatsReceived;
				_player.OnUserStats += OnStatsReceived;
				_api.GetUserStats();
			}else{
				UpdateData ();
			}
		}

		protected override void Init ()
		{
			_api = Core.main.API.stats;
			_allButtons = GetComponent<EnableAllButtons>();
			_player = Core.main.player;
			// Collects every results row, inactive ones included. The number of rows caps how many
			// games are shown.
			_resultsListItems = GetComponentsInChildren<LastResultsListItem>(true);

			base.Init ();
		}

		void OnStatsReceived ()
		{
			// The handler removes itself so later stats events do not refill the screen.
			_player.OnUserStats -= OnStatsReceived;
			UpdateData ();
		}

		void UpdateData(){
			ListHolder.SetActive (true);
			_allButtons.on ();

			// Rows beyond the number of games are cleared. Example: 5 rows and 3 games fill rows 0
			// to 2 and clear rows 3 and 4.
			for (int i = 0; i < _resultsListItems.Length; i++)
			{
				LastResultsListItem item = _resultsListItems [i];
				if(i < _player.UserStats.games.Length){
					GameResultVO results = _player.UserStats.games[i];
					item.SetData (results, _player.UserID);
				}else{
					item.Clear ();
				}
			}

			statsPanel.SetData (_player.UserStats);
		}
	}
}
