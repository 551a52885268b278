/*
 * Lists every known achievement and marks those the club has won. Show requests the museum data,
 * and the reply gives the ids of the won achievements. Each achievement's state becomes 1 if its
 * id is among them and 0 otherwise. The list is then rebuilt from the full array, with a won/total
 * count. A failed reply shows a connection error notice instead.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra.Interfaces;

namespace AldeTra {
    public class MuseumScreen : ScreenViewBase, IScreenView {
        
        private StatsAPI _api;
        private GenericList _list;

        private const string formatTrophies = "{0} : {1}/{2}"; 
        private const string formatTitles = "{0} \"{1}\""; 
        
        public Text Title;
        public Text TrophiesNumber;

        [SerializeField]
        private AchievementVO[] _achievements;

        [SerializeField]
        private int[] _ids;

        protected override void Init() {
            base.Init();

            _api = Core.main.API.stats;
            _list = GetComponentInChildren<GenericList>(true);

            Title.text = string.Format(formatTitles, MultiLangText.Translate("museum"), Core.main.player.ClubName );
            TrophiesNumber.text = string.Empty;
            _achievements = Core.main.gameData.achievements;
            
        }

        public override void Show() {
            base.Show();

            _api.GetMuseum(OnGetMuseum_callback);
        }


        private void OnGetMuseum_callback(MuseumResponseVO response) {
            // Replies that arrive after the screen is hidden are dropped.
            if (!IsShown) return;

            if (response.code == 0) {
                _list.DestroyCurrentList();
                
                _ids = response.dataToIntArray();
               
                for (int i = 0; i < _achievements.Length; i++) {
                    _achievements[i].state = System.Array.IndexOf(_ids, _achievements[i].id) >= 0 ? 1 : 0;
                }
                
                _list.CreateList(_achievements);

                // The count is the number of ids returned, set against the total: 3 ids and 20
                // achievements give "<label> : 3/20".
                var number = _ids.Length;
                
                TrophiesNumber.text = string.Format(formatTrophies, MultiLangText.Translate("trophies_number"), number, _achievements.Length);
            }
            else {
                Core.notify.Show(NotifyType.Info, MultiLangText.Translate("connection_error"), MultiLangText.Translate("connection_error_message"));
            }
        }
        
    }
}
