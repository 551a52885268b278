/*
 * Shows two tabs of activity messages: general news and the team's own news. Show resets both
 * lists and loads the news tab. Each tab click empties that tab's list, turns the buttons off and
 * requests its data. The matching callback turns the buttons back on, builds each message from its
 * activity type's sentence and rebuilds the list with a transition. The two tabs use different
 * APIs and different activity type lookups.
 */
using UnityEngine;
using AldeTra.Interfaces;

namespace AldeTra {
    public class NewsScreen : ScreenViewBase, IScreenView {
        public StateButton tabNews;
        public StateButton tabInternal;
        public RectTransform newsContent;
        public RectTransform internalContent;
        
        private GenericList _newsList;
        private GenericList _internalList;
        private EnableAllButtons _allButtons;
        

        private StatsAPI _statsApi;
        private HomeAPI _homeApi;

        [SerializeField]
        private TeamNewsVO[] _team_news;

        [SerializeField]
        private ActivityVO[] _news;

        public override void Show() {
            base.Show();
            _newsList.Reset();
            _internalList.Reset();
            _allButtons.refresh();
            LoadTab1();
        }

        protected override void Init() {
            base.Init();
            _allButtons = GetComponent<EnableAllButtons>();
            _homeApi = Core.main.API.home;
            _statsApi = Core.main.API.stats;

            // Each tab click reloads its data from the server, even when that tab is already
            // selected.
            tabNews.onClick.AddListener(LoadTab1);
            tabInternal.onClick.AddListener(LoadTab2);

            _newsList = newsContent.GetComponentInChildren<GenericList>(true);
            _internalList = internalContent.GetComponentInChildren<GenericList>(true);
        }

        private void LoadTab1() {
            // State 0 marks the active tab and 1 the inactive one.
            tabNews.SetState(0);
            tabInternal.SetState(1);

            newsContent.gameObject.SetActive(true);
            internalContent.gameObject.SetActive(false);
            
            _newsList.DestroyCurrentList();
            _allButtons.off();
            _homeApi.GetHomeNews(OnNews_callback);
            
        }

        private void LoadTab2() {
            tabInternal.SetState(0);
            tabNews.SetState(1);

            internalContent.gameObject.SetActive(true);
            newsContent.gameObject.SetActive(false);
            
            _internalList.DestroyCurrentList();
            
            _allButtons.off();
            _statsApi.GetTeamNews(OnTeamNews_callback);
        }

        private void OnNews_callback(HomeNewsResponseVO response) {
            // A reply that arrives after the screen is hidden is dropped before the buttons are
            // turned back on.
            if (!IsShown) return;
            _allButtons.on();
            
            if (response.code == 0) {
                _news = response.data;

                for (int i = 0; i < _news.Length; i++) {

                    var home = _news[i];
                    // General news uses user activity types; an entry whose type is not found
                    // keeps its message unbuilt.
                    var tmpl = Core.main.gameData.GetUserActivityTypeById(home.id_activity_type);
                    if (tmpl != null) {
                        home.BuildMessage(tmpl.sentence);
                    }
                }

                // Emptying the list again keeps only one list when two requests for this tab
                // overlap.
                _newsList.DestroyCurrentList();
                _newsList.CreateList(_news);
                _newsList.ListHolder.GetComponent<TransitionBase>().Play();
            }
            else {
            }
        }
        
        private void OnTeamNews_callback(TeamNewsResponseVO response) {
            
            if (!IsShown) return;
            _allButtons.on();
            
            if (response.code == 0) {
                _team_news = response.data;
                for (int i = 0; i < _team_news.Length; i++) {

                    var data = _team_news[i];
                    // Team news uses the general activity type table, not the user one.
                    var tmpl = Core.main.gameData.GetActivityTypeById(data.id_activity_type);
                    if (tmpl != null) {
                        data.BuildMessage(tmpl.sentence);
                    }
                }

                _internalList.DestroyCurrentList();
                _internalList.CreateList(_team_news);
                
                _internalList.ListHolder.GetComponent<TransitionBase>().Play();
            }
            else {
            }
        }
    }
}
