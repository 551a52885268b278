/*
 * Base panel for lobby screens that react to game requests over the MossPQ connection. It listens
 * only while shown: enabling or Show subscribes to messages and game start, and disabling or Hide
 * unsubscribes. Incoming messages are parsed and routed to empty virtual hooks that subclasses
 * override, and a game start loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Purchasing;

namespace AldeTra
{
    public class GameRequestsController : PanelView, IGameRequestController
    {
        protected MossPQ _moss;
        protected Moss<PQMossUserVO>.User _opponent;
        
        protected MossPQ.MessageModel _messageData;

        protected bool _creatingGame;

        /// <summary>
        /// Sealed, so every subclass goes through Hide when disabled and through Show when enabled.
        /// </summary>
        protected sealed override void OnDisable()
        {
            Hide();            
        }

        protected sealed override void OnEnable()
        {   
            // Without a core, or before Init has set the connection, nothing is subscribed.
            if(!Core.IsSet || !_moss)
                return;

            Show();
        }

        public override void Show()
        {
            base.Show();

            if(!Core.IsSet || !_moss)
                return;            

            // Each Show adds one subscription and each Hide removes one, so the two must stay
            // paired or a message is handled twice.
            _moss.messageEvent      += OnMessage;            
            _moss.GameStart_Evt		+= OnGameStart_Handler;
        }
        
        private void OnGameStart_Handler(GameModel gameModel)
        {

            OnGameStart();

            // The flag is set before loading starts; LoadGame sets it as well.
            _creatingGame = true;

            StartCoroutine(LoadGame(gameModel));
        }

        public override void Hide()
        {
            base.Hide();

            if(!Core.IsSet || !_moss)
                return;

            Core.notify.HideAll();

            if(_moss == null)
                return;
                                  
            _moss.messageEvent      -= OnMessage;
            _moss.GameStart_Evt		-= OnGameStart_Handler; 
        }

        protected override void Init()
        {
            base.Init();

            _moss = Core.main.moss;
        }

        protected virtual void OnMessage(string command, string message, Moss<PQMossUserVO>.User user)
        {
            Log.doLog("On message: " + command + " : " + message + " : user: " + user.id);

            // The message is parsed once and kept in _messageData for subclasses before dispatch.
            _messageData = JsonUtility.FromJson<MossPQ.MessageModel>(message);

            switch(command)
            { 
                case "GAME_REQUEST":
                    OnGameRequest(_messageData, user);
                    break;

                case "GAME_REQUEST_REJECTED":
                    OnGameRequestRejected(_messageData, user);
                    break;

                case "GAME_REQUEST_UNAVAILABLE":
                    Core.notify.HideAll();

                    PopUpOk popup = Core.notify.Show(NotifyType.Info, MultiLangText.Translate("no_game"), MultiLangText.Translate("opponent_canceled"), false) as PopUpOk;
                    // Once the player dismisses the notice, the player is marked available for
                    // requests again.
                    popup.OnOkEvent += 
                    (IPopup obj) => {
                        _moss.UpdateAvailability(true);
                    };
                    break;

                case "GAME_REQUEST_NO_ONE":
                    OnGameRequestNoOne(_messageData, user);
                    break;

                case "GAME_REQUEST_CANCELED":
                    OnGameRequestCancelled(_messageData, user);
                    break;

                case "GAME_STARTING":
                    // The flag is set before the hook runs, so overrides can see that a game is
                    // being created.
                    _creatingGame = true;

                    OnGameStarting(_messageData, user);
                    break;

            }
        }

        public virtual void OnGameRequest(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }

        public virtual void OnGameRequestRejected(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }

        public virtual void OnGameRequestNoOne(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }

        public virtual void OnGameRequestCancelled(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }


        public virtual void OnGameStart()
        {

        }

        public virtual void OnGameStart(string message, MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }

        public virtual void OnGameStarting(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
        {

        }

        

		/// <summary>
		/// Stores the model globally, waits one frame, then loads the game scene.
		/// </summary>
		protected virtual IEnumerator LoadGame(GameModel gameModel)
		{
			_creatingGame = true;
            Core.main.gameModel = gameModel;

            yield return null;

            SceneManager.LoadScene("Game");
		}
    }
}
