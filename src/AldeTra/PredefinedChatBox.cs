/*
 * Runs a slide-out panel of predefined in-game chat messages. At start it subscribes to the game
 * chat event and labels the buttons from the game data's chat list, matched by position. Pressing
 * a button sends that message id and toggles the panel. An incoming message goes to the opponent's
 * balloon unless the sender id matches the player's id, in which case it goes to the player's own.
 * Each frame the panel eases toward the anchor's position when closed, or toward EndPos when open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class PredefinedChatBox : MonoBehaviour
    {
        //the chat balls
        public GameObject chatBallonSelf;
        public GameObject chatBallonOpo;
        public PredefinedChatButton[] chatButtons;
        public GameObject chatAnchor;

        private ChatBalloon cbSelf;
        private ChatBalloon cbOpo;

        //the chat messages defined in the cdb
        private PredefinedMsgModel[] chats;

        //the accion services
        private MossPQ _moss;
        
        //predefined data
        [Header("Open/Close")]
        public Vector2 StartPos;
        public Vector2 EndPos;
        [Range(0, 5)] public float smoothTime = 0.5f;
        private Vector3 slideVelocity = Vector3.zero;        
        private bool isClosed = true;

        private void Start()
        {
            _moss = Core.main.moss;
            // The handler is removed again in OnDestroy.
            _moss.GameChat_Evt += GameChatHandler;

            //update the chat anchor position
            StartPos = chatAnchor.GetComponent<RectTransform>().localPosition;
            EndPos.x = chatAnchor.GetComponent<RectTransform>().localPosition.x;


            cbSelf = chatBallonSelf.GetComponent<ChatBalloon>();
            cbOpo = chatBallonOpo.GetComponent<ChatBalloon>();

            chats = Core.main.gameData.chats;
            SetChatButtons();
        }

        private void GameChatHandler(string msg, string userId)
        {         
            // The sender id arrives as a string, so the player's id is converted to text before
            // comparing.
            if (userId != Core.main.player.UserID.ToString()) {                
                ShowOpoMsg(msg);
            } else {                
                ShowSelfMsg(msg);
            }
        }

        private void Update()
        {
            //update the chat anchor position
            StartPos = chatAnchor.GetComponent<RectTransform>().localPosition;
            // Both targets follow the anchor each frame; only EndPos.y keeps its inspector value.
            EndPos.x = chatAnchor.GetComponent<RectTransform>().localPosition.x;

            if (!isClosed)
            {
                // One velocity field serves both directions, so a toggle mid-slide carries the
                // current speed into the new direction.
                transform.GetComponent<RectTransform>().localPosition = Vector3.SmoothDamp(GetComponent<RectTransform>().localPosition, EndPos, ref slideVelocity, smoothTime);
            }
            else
            {
                transform.GetComponent<RectTransform>().localPosition = Vector3.SmoothDamp(GetComponent<RectTransform>().localPosition, StartPos, ref slideVelocity, smoothTime);
            }
        }

        private void SetChatButtons()
        {
            // Buttons are paired with chats by index, so the chat list needs at least as many
            // entries as there are buttons.
            for (int i=0; i< chatButtons.Length; i++)
            {
                chatButtons[i].SetButton(chats[i].id, chats[i].text);
            }
        }

        public void ChangeMenuState()
        {            
            isClosed = !isClosed;
            if (!isClosed) AudioManager.PlaySound("chatbox");
        }

        private void OnDestroy()
        {
            _moss.GameChat_Evt -= GameChatHandler;
        }

        /// <summary>
        /// Sending also toggles the panel, which closes it when it was open.
        /// </summary>
        public void SendMessage(string messageID) {
            _moss.SendGameChatMessage(messageID);
            ChangeMenuState();
        }

        private void ShowOpoMsg(string msg)
        {
            cbOpo.ShowBalloon(msg);
        }

        private void ShowSelfMsg(string msg)
        {
            cbSelf.ShowBalloon(msg);            
        }
    }
}
