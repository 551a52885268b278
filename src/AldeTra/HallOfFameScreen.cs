/*
 * Shows three hall-of-fame rankings, won, played and associate, in one shared set of rank rows,
 * with navigation between them. Show requests all three tables, and the callback stores whichever
 * tables the reply's code flags and then displays the won board. FillData picks a table by index,
 * writes it into the RankItem rows in order and hides the rest. The next and previous methods
 * cycle that index over the navigation buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
    [Serializable]
    public class HallOfFameData {
        public HallOfFameVO[] played;
        public HallOfFameVO[] won;
        public HallOfFameVO[] associate;

        /// <summary>
        /// FromJsonOverwrite writes the JSON's fields onto this instance, so fields absent from the
        /// text keep their current arrays.
        /// </summary>
        public void SetData(string data) {
            JsonUtility.FromJsonOverwrite(data, this);
        }
    }

    public class HallOfFameScreen :  ScreenViewBase, Interfaces.IScreenView{
        public UnityEngine.UI.Button[] NavButtons;
        private HomeAPI _api;
        [SerializeField]
        private HallOfFameData _boardData = new HallOfFameData();
        private RankItem[] _rankItems;
        /// <summary>
        /// Index of the shown board: 0 won, 1 played, 2 associate, as mapped in FillData.
        /// </summary>
        private int _currentRank = 0;
        public Color SelectedStateColor;
        public Color UnselectedStateColor;

        public override void Show() {
            base.Show();
            _api.GetHallOfFame(new HallOfFameTables[] {HallOfFameTables.Played,HallOfFameTables.Won,HallOfFameTables.Associate}, OnHallOfFameReceived_callback);
        }

        /// <summary>
        /// A code of -1 stops here with no update. Any other code is a bit set: each table whose
        /// enum value shares a bit with it is replaced, and the others keep their earlier data. The
        /// display then goes back to board 0.
        /// </summary>
        void OnHallOfFameReceived_callback(HallOfFameResponseVO response) {
            if (response.code == -1) return;
            if ((response.code & (int)HallOfFameTables.Played) != 0) {
                _boardData.played = response.data.played;
            }
            if ((response.code & (int)HallOfFameTables.Won) != 0) {
                _boardData.won = response.data.won;
            }
            if ((response.code & (int)HallOfFameTables.Associate) != 0) {
                _boardData.associate = response.data.associate;
            }
            FillData(0);
        }

        /// <summary>
        /// Does nothing until base initialization has run. Indices outside 0 to 2 fall back to the
        /// won table, and ranks are numbered from 1.
        /// </summary>
        void FillData(int boardIndex) {
            if (!_initialized) return;
            UpdateNavigation(boardIndex);
            HallOfFameVO[] array = null;
            switch (boardIndex) {
                case 0:
                    array = _boardData.won;
                    break;
                case 1:
                    array = _boardData.played;
                    break;
                case 2:
                    array = _boardData.associate;
                    break;
                    default:
                    array = _boardData.won;
                    break;
            }
            int i = 0;
            // Needs at least as many RankItems as entries, or this overruns. Rows past a shorter
            // table are hidden.
            foreach (var item in array) {
                _rankItems[i].SetData(i + 1, item);
                if (!_rankItems[i].gameObject.activeSelf) _rankItems[i].gameObject.SetActive(true);
                i++;
            }
            for (; i < _rankItems.Length; i++) _rankItems[i].gameObject.SetActive(false);
        }

        public void GotoDataIndex(int boardIndex) {
            _currentRank = boardIndex;
            FillData(_currentRank);
            UpdateNavigation(boardIndex);					
        }

        /// <summary>
        /// Each nav button must carry a Text component. The one at boardIndex gets the selected
        /// color and the rest the unselected color.
        /// </summary>
        void UpdateNavigation(int boardIndex) {
            for (int i = 0; i < NavButtons.Length; i++) {
                NavButtons[i].GetComponent<Text>().color = boardIndex == i ? SelectedStateColor : UnselectedStateColor;
            }
        }

        /// <summary>
        /// Wraps over as many boards as there are nav buttons. With 3 buttons, index 2 goes to 0
        /// here, and in PrevRanking index 0 goes to 2.
        /// </summary>
        public void NextRanking() {
            if (_currentRank + 1 > NavButtons.Length - 1) _currentRank = 0;
            else _currentRank++;            
            FillData(_currentRank);
        }

        public void PrevRanking() {
            if (_currentRank - 1 < 0) _currentRank = NavButtons.Length -1;
            else _currentRank--;
            FillData(_currentRank);
        }

        /// <summary>
        /// Collects the rank rows, including inactive ones, and hides them all so nothing shows
        /// until data arrives. This runs before base.Init.
        /// </summary>
        protected override void Init() {
            _api = Core.main.API.home;
            _rankItems = GetComponentsInChildren<RankItem>(true);
            foreach (var item in _rankItems) {
                item.gameObject.SetActive(false);
            }
            base.Init();
        }

    }
}
