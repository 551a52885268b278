/*
 * A form panel that collects a tournament's name, date, hour, buy-in, optional participant cap and
 * optional password, and sends them to the tournament API. The date and hour come from the two
 * picker panels through their events. The pickers write them into text fields as year-month-day
 * and hours:minutes, and CreateTournament joins the two into one date-time string. After a request
 * is sent, the panel listens for the player's OnTournamentCreated, which turns the buttons back
 * on, drops the listener and hides the panel. Init must run before CreateTournament, since the
 * API, button toggler and player are cached there.
 */
namespace AldeTra
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class CreateTournamentPanel : PanelView
    {
        [Header("Panels")]
        public InputDatePanel DatePanel;
        public InputHourPanel HourPanel;
        public CreditsPopUp CreditsPanel;

        [Header("Inputs")]
        public InputField tournamentName;
        public InputField tournamentPassword;
        public Text tournamentDay;
        public Text tournamentHour;
        public Toggle tournamentParticipantsLimit;
        public Dropdown tournamentMaxParticipants;
        public InputField tournamentBuyIn;
        public InputField inputPass;
        public InputField inputPassConfirm;

        public ErrorLabel PasswordLabel;
        public ErrorLabel PasswordLabel2;

        public int[] NumParticipants;
        public Dropdown Participants;
        public Button CreateButton;

        [Header("Private")]
        [SerializeField]
        private TournamentAPI _api;
        private EnableAllButtons _allButtons;
        private PlayerController _player;

        /// <summary>
        /// The credits pop-up starts hidden; CreateTournament shows it only when the player lacks
        /// credits for the buy-in.
        /// </summary>
        void Start()
        {
            CreditsPanel.Hide();
        }

        void Update()
        {
            // Runs every frame. The length test comes first so the parse below is reached only
            // when the name and every field are filled in; a buy-in that is not a number keeps the
            // button off. The buy-in has to be from 50 to 5000.
            CreateButton.interactable = tournamentName.text.Length >= 3 &&
                                        tournamentBuyIn.text != string.Empty &&
                                        tournamentDay.text != string.Empty &&
                                        tournamentName.text != string.Empty &&
                                        tournamentHour.text != string.Empty &&
                                        int.TryParse(tournamentBuyIn.text, out int buyIn) &&
                                        buyIn >= 50 && buyIn <= 5000;
        }

        /// <summary>
        /// Only the two password fields are cleared here; the other fields are cleared in
        /// OnDisable, which runs when Hide deactivates the object.
        /// </summary>
        public override void Show()
        {
            gameObject.SetActive(true);
            inputPassConfirm.text = inputPass.text = string.Empty;
            base.Show();
        }

        /// <summary>
        /// Caches the API, the button toggler on this object and the player from Core.main, then
        /// fills the participants dropdown.
        /// </summary>
        protected override void Init()
        {
            _api = Core.main.API.tournament;
            _allButtons = GetComponent<EnableAllButtons>();
            _player = Core.main.player;

            SetParticipants();

            base.Init();
        }

        /// <summary>
        /// Removes itself from the event so one creation hides the panel once, and turns back on
        /// the buttons that CreateTournament turned off.
        /// </summary>
        private void OnTournamentCreated()
        {
            Log.doLog("OnTournamentCreated - hide");
            _player.OnTournamentCreated -= OnTournamentCreated;
            _allButtons.on();
            Hide();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            DatePanel.Hide();
            HourPanel.Hide();
            base.Hide();
        }

        public void OpenDatePanel()
        {
            DatePanel.Show();
            // The handler is taken off before it is added, so one pick runs the callback once.
            DatePanel.DateDefinedEvent -= OnDateDefined;
            DatePanel.DateDefinedEvent += OnDateDefined;
        }

        public void OpenHourPanel()
        {
            HourPanel.Show();
            HourPanel.HourDefinedEvent -= OnhourDefined;
            HourPanel.HourDefinedEvent += OnhourDefined;
        }

        /// <summary>
        /// Both parts arrive two digits wide from the hour panel, so the field reads like 09:05.
        /// </summary>
        private void OnhourDefined(string hour, string minute)
        {
            tournamentHour.text = hour + ":" + minute;
            HourPanel.Hide();
        }

        /// <summary>
        /// Stored in year-month-day order, with the month two digits wide and the day unpadded, as
        /// the date panel sends them.
        /// </summary>
        private void OnDateDefined(string day, string month, string year)
        {
            tournamentDay.text = year + "-" + month + "-" + day;
            DatePanel.Hide();
        }

        public void CloseDatePanel()
        {
            DatePanel.Hide();
        }

        public void CloseHourPanel()
        {
            HourPanel.Hide();
        }

        public void CreateTournament()
        {
            // Buttons stay off while a request is out; each early return and the creation turn them
            // back on.
            _allButtons.off();
            // Update keeps the create button off unless the buy-in parses as 50 to 5000, so
            // through the button this parse gets a number.
            if (_player.Credits >= int.Parse(tournamentBuyIn.text))
            {
                // A mismatch marks both password labels as errors and sends nothing.
                if (inputPass.text != inputPassConfirm.text)
                {
                    Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["pass_not_match"], false);
                    PasswordLabel.MarkAsError();
                    PasswordLabel2.MarkAsError();
                    _allButtons.on();
                    return;
                }

                // Adds zero seconds to the joined text, giving year-month-day hours:minutes:00,
                // which Convert.ToDateTime reads below.
                string date = tournamentDay.text + " " + tournamentHour.text + ":00";
                // Parsed and printed with the invariant culture, so the text sent does not depend on
                // device settings.
                var parsedDate = Convert.ToDateTime(date, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                // The cap is read from the max-participants dropdown's caption only when the limit
                // toggle is on, otherwise 0 is sent; an empty password goes as null.
                _api.CreateTournament(tournamentName.text, parsedDate, int.Parse(tournamentBuyIn.text),
                    tournamentParticipantsLimit.isOn ? int.Parse(tournamentMaxParticipants.captionText.text) : 0,
                    inputPass.text == string.Empty ? null : inputPass.text);
                // Subscribed after the request is made; OnTournamentCreated removes this handler
                // again.
                _player.OnTournamentCreated += OnTournamentCreated;
            }
            else
            {
                // Not enough credits: buttons come back on and the credits pop-up is shown instead
                // of sending a request.
                _allButtons.on();
                CreditsPanel.Show();
            }
        }

        /// <summary>
        /// Turns each NumParticipants entry into its decimal text and appends it to the
        /// Participants dropdown, in array order.
        /// </summary>
        void SetParticipants()
        {
            List<string> options = new List<string>();
            foreach (int participant in NumParticipants)
            {
                options.Add(participant.ToString());
            }
            Participants.AddOptions(options);
        }

        /// <summary>
        /// Resets the form when the object is deactivated: text fields emptied, cap back to the
        /// first option, limit off, and every sub-panel hidden.
        /// </summary>
        protected override void OnDisable()
        {
            tournamentName.text = string.Empty;
            tournamentHour.text = string.Empty;
            tournamentDay.text = string.Empty;
            tournamentBuyIn.text = string.Empty;
            tournamentMaxParticipants.value = 0;
            tournamentParticipantsLimit.isOn = false;
            DatePanel.Hide();
            HourPanel.Hide();
            CreditsPanel.Hide();
            base.OnDisable();
        }
    }
}
