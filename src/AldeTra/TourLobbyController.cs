/*
 * Runs the tournament lobby screen. Init takes the current tour from Core.main, sets the title and
 * parks the chat box off screen. Show starts the music and asks the server for user addons and the
 * tour table. OnMessage reacts to tour packets: it reloads or patches the bracket table and brings
 * the chat back once the table has entries. It also sets tour status to 1 on a start and 2 on
 * finish, and keeps the player's prize so it can show the end popup or a notice. Quitting or going
 * to the store asks for confirmation, then sends TourQuit and loads the Home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static AldeTra.MossPQ;
using UnityEngine.SceneManagement;

namespace AldeTra
{
    public class TourLobbyController : GameRequestsController, IGameRequestController
    {

        /// <summary>
        /// When set, Show also builds the table locally from the table controller's raw draws, in
        /// addition to the server request.
        /// </summary>
        public static bool debugData = false;
        public Text title, debugText, statusText;
        public TourVO tourModel;
        public TourEndPopup tourEndPopup;
        public TourBar bar;
        public TourTableController tableController;
        public ChatBox chatBox;

        [SerializeField]
        TourTableVO _table;

        EnableAllButtons _allButtons;
        /// <summary>
        /// World y of the chat box saved before Init moves it to -1000, so it can be put back when
        /// the table has entries.
        /// </summary>
        float _chatOriginalY;

        static Dictionary<string, int> gl;
        void Start()
        {
            // Start calls Show itself, so the lobby sets up as soon as the scene loads.
            Show();
        }

        public override void Show()
        {
            base.Show();

            AudioManager.PlayMusic(false, "music2");

            _moss.UserGetAddons();
            if (tourModel != null)
            {
                _moss.TourTable(tourModel.id_tour);
            }

            statusText.gameObject.SetActive(true);
            bar.ShowWaiting();
            chatBox.Show(tourModel.chatHistory);

            Core.notify.HideAll();
            // Any game model left over from an earlier match is cleared while the lobby is shown.
            Core.main.gameModel = null;


            if (debugData)
            {
                GetTable();
            }
        }

        protected override void Init()
        {
            base.Init();

            // Without a Core or a current tour, Init stops here. The chat, popup, buttons and
            // tourModel then stay as they were.
            if (!Core.IsSet || Core.main.tourModel == null)
            {
                Log.doLog("ERROR: no tour data detected!");
                return;
            }

            _chatOriginalY = chatBox.transform.position.y;
            // The chat stays far below the view until a TOUR_TABLE packet with at least one entry
            // restores its saved y.
            TransformExtensions.SetY(chatBox.transform, -1000);


            tourEndPopup.Hide();

            _allButtons = GetComponent<EnableAllButtons>();


            tourModel = Core.main.tourModel;
            title.text = tourModel.name;
            // Status 1 is the value TOUR_START sets, so a tour that has already started asks for
            // its table right away.
            if (tourModel.status == 1)
            {
                _moss.TourTable(tourModel.id_tour);
            }
        }


        protected override void OnMessage(string command, string message, Moss<PQMossUserVO>.User user)
        {
            base.OnMessage(command, message, user);
            switch (command)
            {
                case MossPQ.Packets.TOUR_GAME_END:
                    // A finished game updates only its own cell, found by round and game id, with
                    // the new state and both players' scores.
                    TourGameVO game = JsonUtility.FromJson<TourGameVO>(message);
                    tableController.UpdateState(game.id_round, game.id_game, game.state, game.user_1.score, game.user_2.score);
                    break;

                case MossPQ.Packets.TOUR_QUIT:
                    break;

                case MossPQ.Packets.TOUR_TABLE:
                    TourTableVO table = new TourTableVO();
                    table.Parse(message);
                    // Packets for other tours are ignored. The check uses the tour in Core.main,
                    // not the local tourModel.
                    if (table.id_tour == Core.main.tourModel.id_tour)
                    {
                        _table = table;
                        if (_table.tourTable != null)
                        {
                            // With no entries, the status text is shown and the chat moves off
                            // screen again. With one or more entries, the status text hides and
                            // the chat returns to its saved y.
                            if (table.tourTable.Count > 0)
                            {
                                statusText.gameObject.SetActive(false);
                                TransformExtensions.SetY(chatBox.transform, _chatOriginalY);
                            } else
                            {
                                statusText.gameObject.SetActive(true);
                                TransformExtensions.SetY(chatBox.transform, -1000);
                            }

                            if (debugText)
                            {
                                debugText.text = _table.ToString();
                            }
                            tableController.LoadTable(_table);
                        }
                    }
                    break;

                case MossPQ.Packets.TOUR_STARTING:
                    TourVO tour = JsonUtility.FromJson<TourVO>(message);
                    // Only the start of this tour clears the stored prize and plays the "apito"
                    // sound.
                    if (tour.id_tour == tourModel.id_tour)
                    {
                        if (tourModel != null)
                        {
                            tourModel.myPrize = null;
                        }
                        AudioManager.PlaySound("apito");
                    }
                    break;
                // Order matters here: the table is requested with the current tourModel's id
                // before tourModel is replaced by the tour in the packet. The new tourModel's
                // prize is then cleared.
                case MossPQ.Packets.TOUR_START: 
                    bar.ShowWaiting();
                    Core.main.tourModel.status = 1;
                    _moss.TourTable(tourModel.id_tour);
                    statusText.gameObject.SetActive(false);
                    tourModel = JsonUtility.FromJson<TourVO>(message);
                    tourModel.myPrize = null;
                    break;
                case MossPQ.Packets.TOUR_NOT_HAPPENING:
                    break;

                case MossPQ.Packets.TOUR_FINISHED:
                    
                    AudioManager.PlaySound("apito");
                    Core.main.tourModel.status = 2;
                    bar.ShowFinished();
                    // A prize stored by an earlier TOUR_PRIZE packet reopens the end popup.
                    // Without one, a translated "tour_game_ended" notice with the tour name is
                    // shown.
                    if (tourModel.myPrize != null)
                    {
                        tourEndPopup.Show(tourModel.myPrize.position, tourModel.myPrize.prize, tourModel.myPrize.reward, tourModel.myPrize.reward_desc);
                    } else
                    {
                        Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("tour_game_ended", tourModel.name));
                    }
                    break;
                case MossPQ.Packets.GAME_STARTING:
                    break;

                // A new round hides the status text, shows the waiting bar and asks for a fresh
                // table.
                case MossPQ.Packets.TOUR_ROUND_START:
                    statusText.gameObject.SetActive(false);
                    bar.ShowWaiting();
                    _moss.TourTable(tourModel.id_tour);
                    break;

                // A round end refreshes the table and switches the bar to its round view.
                case MossPQ.Packets.TOUR_ROUND_END:
                    _moss.TourTable(tourModel.id_tour);
                    bar.ShowRound();
                    break;

                case MossPQ.Packets.TOUR_USER_SCORED:
                    // A score packet changes one user's score in one game of one round, without
                    // reloading the whole table.
                    TourRoundVO round = JsonUtility.FromJson<TourRoundVO>(message);
                    tableController.UpdateScore(round.id_round, round.id_game, round.id_user, round.score);
                    break;
                case MossPQ.Packets.TOUR_PRIZE:
                    // The prize is stored so a later TOUR_FINISHED can show it again, and the
                    // popup opens right away.
                    tourModel.myPrize = null;
                    tourModel.myPrize = JsonUtility.FromJson<TourPrizeVO>(message);
                    tourEndPopup.Show(tourModel.myPrize.position, tourModel.myPrize.prize, tourModel.myPrize.reward, tourModel.myPrize.reward_desc);
                    break;
            }
        }

        #region for the GameRequests to be received here without returning back to the HomeController

        /// <summary>
        /// These handlers have empty bodies, so requests, rejections, no-one and cancel notices
        /// arriving in the lobby are received and ignored.
        /// </summary>
        public override void OnGameRequest(MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
        }

        public override void OnGameRequestRejected(MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
        }

        public override void OnGameRequestNoOne(MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
        }

        public override void OnGameRequestCancelled(MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
        }

        /// <summary>
        /// Both OnGameStart overloads lock every button through EnableAllButtons once a game
        /// begins.
        /// </summary>
        public override void OnGameStart()
        {
            _allButtons.off();
        }

        public override void OnGameStart(string message, MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
            _allButtons.off();
        }

        public override void OnGameStarting(MessageModel messageData, Moss<PQMossUserVO>.User user)
        {
        }
        #endregion

        public void ExitTourClick()
        {
            // Nothing is sent until OK is pressed in the confirmation popup; only OK is wired to
            // OnTourExtiOk.
            PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("tour_game_quit"), MultiLangText.Translate("tour_game_quit_text", tourModel.name)) as PopUpOkCancel;
            popup.OnOkEvent += OnTourExtiOk;
        }

        /// <summary>
        /// Shared exit path: refreshes the user status on the server, clears the current tour and
        /// loads the Home scene. The popup parameter is optional so the other handlers can call it
        /// directly.
        /// </summary>
        private void OnTourEndedPopup(IPopup pop = null)
        {
            Core.main.moss.UpdateStatus();
            Core.main.tourModel = null;
            SceneManager.LoadScene("Home");
        }

        private void OnTourExtiOk(IPopup obj)
        {
            // The quit is sent to the server before the tour is cleared, because it still needs
            // tourModel's id.
            _moss.TourQuit(tourModel.id_tour);
            OnTourEndedPopup();
        }

        /// <summary>
        /// Reachable from the Inspector context menu and from the debug path in Show. It parses the
        /// controller's raw draw text and loads the result, without the tour id check that
        /// OnMessage applies.
        /// </summary>
        [ContextMenu("get Table")]
        public void GetTable()
        {
            _table = new TourTableVO();
            _table.Parse(tableController.rawDraws);
            if (_table.tourTable != null)
            {
                if (debugText)
                {
                    debugText.text = _table.ToString();
                }
                tableController.LoadTable(_table);
            }
        }

        public void GoToStore()
        {
            // Uses the same quit warning as ExitTourClick, because going to the store also leaves
            // the tournament.
            PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("tour_game_quit"), MultiLangText.Translate("tour_game_quit_text", tourModel.name)) as PopUpOkCancel;
            popup.OnOkEvent += OnGoToStore;
        }

        private void OnGoToStore(IPopup obj)
        {
            _moss.TourQuit(tourModel.id_tour);
            // The store is set as HomeController's forced jump target before Home loads.
            HomeController.forceJump = ScreenTypes.Store;
            OnTourEndedPopup();
        }

    }
}
