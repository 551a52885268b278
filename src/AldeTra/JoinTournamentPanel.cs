/*
 * Shows one tournament's details and lets the player join or leave it. GetTournamentDetails puts
 * the panel into a loading state, turns the buttons off and asks the tournament API for registered
 * players. The callback fills the texts, the player list, and either image rewards or a cash prize
 * split, then shows the panel; on an error it notifies and hides. The join button either asks
 * before leaving, joins when credits cover the buy-in, or opens the credits popup. Join and leave
 * results arrive through player events that each handler subscribes to and removes once they fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AldeTra;

namespace AldeTra
{
    public class JoinTournamentPanel : PanelView
    {
        public Text TournamentName;
        public Text StartDate;
        public Text Entrance;
        public GameObject prizeListHolder;
        public Text PrizeMoney1;
        public Text PrizeMoney2;
        public Text PrizeMoney3;

        public Text tableHeader0;
        public Button JoinButton;
        public CreditsPopUp CreditsPanel;

        public GenericList RegisteredPlayersList;
        public GameObject loadingRewards;
        public GameObject rewardsListHolder;
        public GameObject[] reward;
        public Image rewardImage1;
        public Text rewardDescription1;
        public Image rewardImage2;
        public Text rewardDescription2;
        public Image rewardImage3;
        public Text rewardDescription3;

        TournamentAPI _api;
        TournamentVO _tournamentData;
        EnableAllButtons _allButtons;

        /// <summary>
        /// Index into reward of the single entry that is active; the next and previous handlers
        /// wrap it around both ends.
        /// </summary>
        int currentRewardOnDisplay = 0;

        /// <summary>
        /// The callback writes into this instance field by field rather than replacing it.
        /// </summary>
        [SerializeField]
        TournamentsDetailsVO _tournamentDetails;
        PlayerController _player;

        IPopup _popUp;

        public void SetData()
        {
        }

        /// <summary>
        /// Entry point: the object is activated here so loading can run, but only the callback
        /// calls Show. When a password is given it is MD5-hashed before sending; null is passed
        /// through unchanged.
        /// </summary>
        public void GetTournamentDetails(TournamentVO tournamentData, string password = null)
        {
            gameObject.SetActive(true);
            JoinButton.gameObject.SetActive(false);
            rewardsListHolder.SetActive(false);
            prizeListHolder.SetActive(false);
            loadingRewards.SetActive(true);

            CreditsPanel.Hide();
            // Init supplies _api and _allButtons, which the lines below need.
            if(!_initialized)
                Init();

            this._tournamentData = tournamentData;
            this._allButtons.off();

            if (password != null)
            {
                password = SecurityUtil.CalculateMD5Hash(password);
            }

            _api.GetRegisteredPlayers(tournamentData.id_tournament, password, OnTournamentDetails_callback);
        }

        /// <summary>
        /// Buttons come back on whatever the result. Code 0 means success; any other value is read
        /// as error flags.
        /// </summary>
        void OnTournamentDetails_callback(TournamentDetailsResponseVO response)
        {
            _allButtons.on();
            if (response.code == 0)
            {
                response.SetData();

                _tournamentDetails.alreadyRegistered = response.alreadyRegistered;
                _tournamentDetails.registeredPlayers = response.registeredPlayers;
                _tournamentDetails.userInTournament = response.data;

                this.StartDate.text = Core.locale["start"] + " " + DateUtil.GetMultilineDate(_tournamentData.gameStart, false);

                this.Entrance.text = StringUtil.FormatCredits(_tournamentData.buyIn);

                this.TournamentName.text = _tournamentData.name;

                RegisteredPlayersList.CreateList(_tournamentDetails.userInTournament);
                // A non-empty prize1 is taken as an image address for reward mode; otherwise
                // prizes are cash shares of the pot.
                if (_tournamentData.prize1 != null && _tournamentData.prize1 != string.Empty)
                {
                    StartCoroutine(LoadRewardImages());
                }
                else
                {
                    // The pot is buy-in times entrants, split 60/30/10 with fractions truncated;
                    // e.g. buyIn 250 and 7 users give 1750, shown as 1050, 525 and 175.
                    var totalRecaudo = (float)_tournamentData.buyIn * _tournamentData.usersInTournament;
                    this.PrizeMoney1.text = StringUtil.FormatCredits((int)(totalRecaudo * 0.6f));
                    this.PrizeMoney2.text = StringUtil.FormatCredits((int)(totalRecaudo * 0.3f));
                    this.PrizeMoney3.text = StringUtil.FormatCredits((int)(totalRecaudo * 0.1f));

                    loadingRewards.SetActive(false);
                    prizeListHolder.SetActive(true);
                }


                // Only state 0 reveals the join button; in other states it stays hidden from
                // GetTournamentDetails.
                if (_tournamentData.state == 0)
                {
                    JoinButton.gameObject.SetActive(true);
                }

                ChangeButton(_tournamentData.signed);
                this.Show();

            }
            else
            {
                // Both a wrong and a missing password produce the same invalid-password notice.
                if((response.code & MossErrors.ERR_TOUR_AUTH_PASSWORD_INVALID) != 0)
                    _popUp = Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("invalid_password"));

                if((response.code & MossErrors.ERR_TOUR_AUTH_PASSWORD_REQUIRED) != 0)
                    _popUp = Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("invalid_password"));

                this.JoinButton.interactable = false;
                Hide();
            }
        }
        /// <summary>
        /// Downloads the three prize images in turn, each waiting for its download to finish, and
        /// substitutes placeholder text for any empty description. Entries 1 and 2 are hidden and 0
        /// shown so the carousel restarts at the first; the loading indicator stays until all three
        /// are done. reward needs at least three entries.
        /// </summary>
        IEnumerator LoadRewardImages()
        {
            yield return LoadImageFromUrl(rewardImage1, _tournamentData.prize1);
            rewardDescription1.text = _tournamentData.prize1Description != null && _tournamentData.prize1Description != string.Empty ? _tournamentData.prize1Description : "description 1 missing";
            yield return LoadImageFromUrl(rewardImage2, _tournamentData.prize2);
            rewardDescription2.text = _tournamentData.prize2Description != null && _tournamentData.prize2Description != string.Empty ? _tournamentData.prize2Description : "description 2 missing";
            reward[1].SetActive(false);
            yield return LoadImageFromUrl(rewardImage3, _tournamentData.prize3);
            rewardDescription3.text = _tournamentData.prize3Description != null && _tournamentData.prize3Description != string.Empty ? _tournamentData.prize3Description : "description 3 missing";
            reward[2].SetActive(false);
            currentRewardOnDisplay = 0;
            reward[0].SetActive(true);

            loadingRewards.SetActive(false);
            rewardsListHolder.SetActive(true);
            yield return null;
        }

        /// <summary>
        /// Moves one reward forward, wrapping from the last to the first; e.g. with three rewards
        /// index 2 goes to 0. The post-increment hides the current entry before the index advances.
        /// </summary>
        public void OnNextReward()
        {
            if (currentRewardOnDisplay == reward.Length - 1)
            {
                reward[0].SetActive(true);
                this.reward[currentRewardOnDisplay].SetActive(false);
                currentRewardOnDisplay = 0;
            }
            else
            {
                this.reward[currentRewardOnDisplay++].SetActive(false);
                this.reward[currentRewardOnDisplay].SetActive(true);
            }
        }

        /// <summary>
        /// Mirror of OnNextReward: index 0 wraps to the last entry, otherwise the post-decrement
        /// hides the current entry before the previous one is shown.
        /// </summary>
        public void OnPreviousReward()
        {
            if (currentRewardOnDisplay == 0)
            {
                currentRewardOnDisplay = reward.Length - 1;
                this.reward[currentRewardOnDisplay].SetActive(true);
                this.reward[0].SetActive(false);
            }
            else
            {
                this.reward[currentRewardOnDisplay--].SetActive(false);
                this.reward[currentRewardOnDisplay].SetActive(true);
            }
        }

        /// <summary>
        /// Waits for the download, then builds a sprite over the whole texture with its pivot at
        /// the bottom-left corner.
        /// </summary>
        IEnumerator LoadImageFromUrl(Image holder, string url)
        {
            WWW www = new WWW(url);
            yield return www;
            holder.preserveAspect = true;
            holder.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        }

        /// <summary>
        /// Caches the API, the player and the button toggler, and hooks the join button; the reward
        /// and prize holders start hidden behind the loading indicator.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _api = Core.main.API.tournament;
            _player = Core.main.player;
            _allButtons = GetComponent<EnableAllButtons>();
            JoinButton.onClick.AddListener(OnJoinClicked);
            rewardsListHolder.SetActive(false);
            prizeListHolder.SetActive(false);
            loadingRewards.SetActive(true);
        }

        /// <summary>
        /// Buttons stay off until the leave prompt closes or a join or leave result arrives.
        /// </summary>
        void OnJoinClicked()
        {
            this._allButtons.off();
            if (_tournamentData.signed)
            {
                // The cast expects a PopUpOkCancel for warnings; OK leads to leaving, and closing
                // the prompt turns the buttons back on.
                var popup = Core.notify.Show(NotifyType.Warning, string.Empty, MultiLangText.Translate("leave_tour_text")) as PopUpOkCancel;
                popup.OnOkEvent += OnLeaveConfirmed;
                popup.OnCloseEvent += delegate(IPopup pp) { _allButtons.on(); };
            }
            else if (this._player.Credits >= _tournamentData.buyIn)
            {
                JoinTournament();
            }
            else
            {
                // Subscribed here and removed in OnCreditsCanceled, so repeated attempts do not
                // stack handlers.
                this.CreditsPanel.CancelEvent += OnCreditsCanceled;
                this.CreditsPanel.Show();
            }
        }

        void OnLeaveConfirmed(IPopup pop)
        {
            _allButtons.on();
            LeaveTournament();
        }

        void OnCreditsCanceled()
        {
            this.CreditsPanel.CancelEvent -= OnCreditsCanceled;
            this.Hide();
        }

        /// <summary>
        /// Subscribes before calling the API so the result reaches OnTournamentJoined, which then
        /// unsubscribes itself.
        /// </summary>
        void JoinTournament()
        {
            Log.doLog(_player.OnTournamentJoin.GetInvocationList().Length);
            _player.OnTournamentJoin += OnTournamentJoined;
            _api.JoinTournament(_tournamentData.id_tournament);
        }

        /// <summary>
        /// The panel hides whether or not the join succeeded.
        /// </summary>
        void OnTournamentJoined(bool success)
        {
            _player.OnTournamentJoin -= OnTournamentJoined;
            _allButtons.on();
            Hide();
        }

        void LeaveTournament()
        {
            _player.OnTournamentLeft += OnTournamentLeft;
            _api.LeaveTournament(_tournamentData.id_tournament);
        }

        /// <summary>
        /// Unlike joining, a failed leave shows a connection error after the panel hides.
        /// </summary>
        void OnTournamentLeft(bool success)
        {
            _allButtons.on();
            _player.OnTournamentLeft -= OnTournamentLeft;
            Hide();
            if (!success)
            {
                Core.notify.Show(NotifyType.Info, MultiLangText.Translate("connection_error"), MultiLangText.Translate("connection_error_message"));
            }
        }

        /// <summary>
        /// The label search includes inactive children, and the localized join or leave text is
        /// upper-cased.
        /// </summary>
        void ChangeButton(bool signed)
        {
            Text buttonText = JoinButton.GetComponentInChildren<Text>(true);
            string key = signed ? "leave" : "join";
            buttonText.text = Core.locale[key].ToUpper();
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

        /// <summary>
        /// _allButtons is checked for null because Init may not have run before the first disable.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (this._allButtons)
            {
                this._allButtons.off();
            }
            this.CreditsPanel.Hide();
        }
    }
}
