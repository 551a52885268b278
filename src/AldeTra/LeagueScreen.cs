/*
 * Shows a paged championship table for the current or a chosen season. Show hides the table, turns
 * the buttons off and requests a first view. Every reply goes through OnTableReceived_callback,
 * which stores the page data, fills the standings rows and turns the buttons back on. Page
 * navigation and season selection both send a new request with the buttons off, so replies drive
 * all screen updates. An empty _currentSeason stands for the current season, and it is cleared
 * again when the screen is disabled.
 */
using System;
using System.CodeDom;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra {
    public class LeagueScreen : ScreenViewBase, IScreenView {
        public GameObject ListHolder;
        public Text TotalPagesLabel;
        public Text CurrentPage;
        public Text SeasonId;
        public SeasonsPopUp SeasonsPopup;

        [Header("NavButtons")] public Button Minus100;
        public Button Minus10;
        public Button Minus1;
        public Button Plus1;
        public Button Plus10;
        public Button Plus100;

        private StatsAPI _api;

        private string _currentSeason = string.Empty;

        [SerializeField]
        private int totalPages;

        [SerializeField]
        private string season;
        
        [SerializeField]
        private int page;

        private int offset;

        [SerializeField]
        private LeagueTableVO[] list;

        private StandingsListItem[] _standingsListItems;
        private EnableAllButtons _allButtons;

        
        

        private int _currentPage;

        private string _originalSeason;

        public override void Show() {
            base.Show();
            ListHolder.SetActive(false);
            // Buttons stay off until the table's reply arrives, so no second request starts while
            // one is pending.
            _allButtons.off();
            // Page -1 and a null season are sent here, and the page number to show is taken from
            // the reply.
            _api.GetChampionShipTable(1, null, -1, OnTableReceived_callback);

            SeasonId.text = _originalSeason = Core.main.ServerTime.GetSeason();
            
            // Removing before adding keeps a single subscription when Show runs again.
            SeasonsPopup.SeeSeasonEvent -= OnSeasonSelected;
            SeasonsPopup.SeeSeasonEvent += OnSeasonSelected;
            SeasonsPopup.gameObject.SetActive(false);
        }


        protected override void Init() {
            _api = Core.main.API.stats;
            _allButtons = GetComponent<EnableAllButtons>();
            _standingsListItems = GetComponentsInChildren<StandingsListItem>(true);
            base.Init();
            
        }
        
        


        private void OnTableReceived_callback(ChampionshipTableResponseVO response) {
            // Replies that arrive after the screen is deactivated are dropped.
            if (!gameObject.activeSelf) return;

            if (response.code == 0) {
                totalPages = response.data.totalPages;
                list = response.data.list;
                offset = response.data.offset;
                page = response.data.page;
                SeasonId.text = string.IsNullOrEmpty(_currentSeason) ? Core.main.ServerTime.GetSeason() : _currentSeason;
                _currentPage = page;
                // Pages are zero-based, so page 0 is shown as 1.
                CurrentPage.text = (page + 1).ToString();
                TotalPagesLabel.text = totalPages.ToString();
                ListHolder.SetActive(true);

                UpdateData();
                _allButtons.on();

                ValidateNavButtons();
            }
            else {
                _allButtons.on();
            }
        }


        public void OpenSeasonsPopUp() {
            SeasonsPopup.Show();
        }

        private void OnSeasonSelected(string seasonId) {
            _currentSeason = seasonId;

            Log.doLog("season: " + _currentSeason );
            _allButtons.off();
            // Choosing the season that is already current clears _currentSeason, so the label
            // falls back to the server season and the popup leaves the current season out. Any
            // other choice makes the popup include it.
            if (_currentSeason.Equals(_originalSeason)) {
                SeasonsPopup.includeCurrent = false;
                _currentSeason = string.Empty;
            }
            else {
                SeasonsPopup.includeCurrent = true;
            }
            
            _api.GetChampionShipTable(1, _currentSeason, -1, OnTableReceived_callback);
        }

        public void CloseSeasonsPopUp() {
            SeasonsPopup.Hide();
        }

        public void LoadSeasonPage(int offsetPage) {
            _allButtons.off();
            // Moves relative to the last page received and clamps the result to 0..totalPages-1.
            // With 5 pages, +10 from zero-based page 3 gives 13, which is clamped to 4. An empty
            // season is sent as null.
            _currentPage = page + offsetPage;

            if (_currentPage < 0) _currentPage = 0;
            if (_currentPage > totalPages - 1) _currentPage = totalPages - 1;
            Log.doLog(_currentSeason + ":" + _currentPage);
            _api.GetChampionShipTable(1, _currentSeason == string.Empty ? null : _currentSeason, _currentPage, OnTableReceived_callback);
        }

        private void ValidateNavButtons() {
            // Minus100 needs at least ten pages behind and Plus100 at least ten ahead. With 25
            // pages, Plus100 stays on up to page 14 and turns off from page 15.
            Minus100.interactable = _currentPage >= 10;
            Minus10.interactable = _currentPage > 0;
            Minus1.interactable = _currentPage > 0;
            Plus1.interactable = _currentPage < totalPages - 1;
            Plus10.interactable = _currentPage < totalPages - 1;
            Plus100.interactable = _currentPage <= totalPages - 11;
        }

        private void UpdateData() {
            for (int i = 0; i < _standingsListItems.Length; i++) {
                var standingsListItem = _standingsListItems[i];

                if (i < list.Length) {
                    var data = list[i];

                    // Rank is page * 10 + i + 1, so row 0 of page 2 shows 21; rows beyond the
                    // received list are cleared.
                    standingsListItem.SetData(data, page * 10 + i + 1);
                }
                else {
                    standingsListItem.Clear();
                }
            }
        }

        protected override void OnDisable() {
            // Resetting here makes the next Show start on the current season.
            _currentSeason = string.Empty;
            SeasonsPopup.SeeSeasonEvent -= OnSeasonSelected;
        }
    }
}
