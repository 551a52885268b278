/*
 * Shows the player's unread message count, with a badge image that is active only while the count
 * is above zero. Each Show asks the community API for the count. A success response carries the
 * count as text, which is parsed and passed to UpdateValue, and UpdateValue plays a mail sound
 * when messages are waiting. Start calls Show, so the count is fetched as soon as the component
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class MessagesIndicator : PanelView
    {
        public Text text;
        [SerializeField] int unread;

        private Image _image;
        private CommunityAPI _api;

        private void Start()
        {
            Show();
        }

        protected override void Init()
        {
            base.Init();
            _image = GetComponentInChildren<Image>(true);
            _api = Core.main.API.community;
            _image.gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
            _api.GetUnreadMessages(OnGetUnreadMessages_callback);
        }

        public void UpdateValue(int unread)
        {
            // UpdateValue may be called from outside before Init has run, so it initialises first
            // to make sure the image has been found.
            if(!_initialized) Init();

            this.unread = unread;
            _image.gameObject.SetActive(unread > 0);
            text.text = unread.ToString();

            if (unread > 0)
            {
                AudioManager.PlaySound("message_mail");
            }
        }

        private void OnGetUnreadMessages_callback(GenericResponseVO response)
        {
            if(response.code == 0)
            {
                unread = int.Parse(response.data);
                UpdateValue(unread);
            }
            else
            {
                //some error
            }
        }
    }
}
