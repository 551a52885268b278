/*
 * Read-only view of a tournament's standings. On every call GetTournamentDetails caches the API
 * and the button toggler, turns the buttons off and requests standings. The callback turns them
 * back on and, on success, fills the name, start date and buy-in, writes one user into each detail
 * slot, clears the unused slots and shows the panel. On failure the panel stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using AldeTra;


namespace Aldetra
{
    public class SeeTournamentPanel : PanelView
    {
        public TournamentDetailItem[] UserDetail;
        public Text StartsIn;
        public Text Entrance;
        public Text TournamentName;
        TournamentAPI _api;

        [SerializeField]
        UsersInTournamentVO[] _users;
        TournamentVO _tournamentData;

        EnableAllButtons _allButtons;


        public void GetTournamentDetails(TournamentVO tournamentData)
        {
            this._api = Core.main.API.tournament;
            this._tournamentData = tournamentData;
            this._allButtons = GetComponent<EnableAllButtons>();
            _allButtons.off();
            this._api.GetTournamentStandings(tournamentData.id_tournament, OnDetailsReceived_callback);
        }




        void OnDetailsReceived_callback(TournamentStandingsResponseVO response)
        {
            _allButtons.on();
            if (response.code == 0)
            {
                this._users = response.data;
                this.StartsIn.text = DateUtil.GetMultilineDate(_tournamentData.gameStart, false);
                this.Entrance.text = StringUtil.FormatCredits(_tournamentData.buyIn);
                this.TournamentName.text = _tournamentData.name;

                // The number of slots is fixed: with 5 slots and 3 users, slots 0 to 2 get data
                // and 3 to 4 are cleared; users beyond the last slot are not shown.
                for (int i = 0; i < UserDetail.Length; i++)
                {
                    if (i < _users.Length)
                    {
                        this.UserDetail[i].SetData(_users[i]);
                    }
                    else
                    {
                        UserDetail[i].ClearData();
                    }

                }
                Show();
            }
        }

        public override void Show()
        {
            base.Show();
            this.gameObject.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
            this.gameObject.SetActive(false);
        }
    }
}
