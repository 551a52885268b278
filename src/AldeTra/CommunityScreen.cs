/*
 * Drives a three-tab community screen: an inbox of messages, a friends list with a search filter,
 * and a question-creation panel. Showing the screen clears both lists, selects the inbox and
 * subscribes to the list events, and disabling it removes those handlers. Each tab loader sets the
 * tab states and content panels, switches all buttons off and fires an API request whose callback
 * rebuilds the list and switches the buttons back on. Selecting a list item stores it in
 * _currentMsg or _currentFriend. The public button handlers read those fields to open the message
 * popup, change read state or open a profile, and closing the popup reloads the inbox.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
    public class CommunityScreen : ScreenViewBase, Interfaces.IScreenView {
        public StateButton tabInbox;
        public StateButton tabFriends;
        public StateButton tabCreateQuestion;
        public GameObject inboxContent;
        public GameObject friendsContent;
        public GameObject createQuestionContent;
        public GameObject inboxbottom;
        public GameObject friendsBottom;
        public GenericList messageList;
        public GenericList friendsList;
        public SendMessagePopup messagePopUp;
        public InputField searchFriend;
        public MessagesIndicator messagesIndicator;

        /// <summary>
        /// Switches the screen's buttons off and on around each request. Init fetches or creates
        /// it, so Init must run before any tab loads.
        /// </summary>
        private EnableAllButtons _allButtons;
        private CommunityAPI communityAPI;
        private FriendsAPI friendsAPI;
        /// <summary>
        /// Last inbox and friends replies, serialized so Unity keeps them and shows them in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private MessageVO[] _messages;
        [SerializeField]
        private OpponentVO[] _friends;
        /// <summary>
        /// Last selected message and friend. The message button handlers do nothing while
        /// _currentMsg is null.
        /// </summary>
        private MessageVO _currentMsg;
        private OpponentVO _currentFriend;


        private MossPQ _moss;

        /// <summary>
        /// Both lists are cleared before the inbox loads, so rows from a previous visit never
        /// appear. The three subscriptions here are matched by the removals in OnDisable.
        /// </summary>
        public override void Show() {
            base.Show();
            messageList.DestroyCurrentList();
            friendsList.DestroyCurrentList();
            messagePopUp.Hide();
            tabInbox.SetState(0);
            tabFriends.SetState(1);
            tabCreateQuestion.SetState(1);
            messageList.SelectedItemEvent += OnSelectedMessageItem;
            friendsList.SelectedItemEvent += OnSelectedFriendItem;
            friendsList.CreateListItemEvent += OnCreatedFriendItem;
            LoadMessages();
        }

        /// <summary>
        /// Filters friend rows by a case-insensitive substring match on each item's Team text. It
        /// runs only while the friends panel is active and the list has items, and it casts every
        /// item to FriendsListItem. For query "Ab", lowered to "ab", a row reading "Rabbit" stays
        /// visible and one reading "Lions" is hidden. An empty query shows every row again.
        /// </summary>
        void OnSearchValueChanged(string query) {

            query = query.ToLower();
            if (friendsContent.gameObject.activeSelf && friendsList.items != null) {
                if (string.IsNullOrEmpty(query)) {
                    var items = friendsList.items;
                    for (int i = 0, j = items.Count; i < j; i++) {
                        items[i].gameObject.SetActive(true);
                    }
                } else {
                    var items = friendsList.items;
                    for (int i = 0, j = items.Count; i < j; i++) {
                        var item = (items[i]) as FriendsListItem;
                        item.gameObject.SetActive(item.Team.text.ToLower().Contains(query));
                    }
                }
            }
        }

        /// <summary>
        /// State 0 marks the tab whose panel is shown and 1 the others, and LoadFriends and
        /// LoadCreateQuestion use the same pattern. Buttons go off before the request, and
        /// OnGetMessages_callback switches them on first thing, whatever the reply code.
        /// </summary>
        void LoadMessages() {
            tabInbox.SetState(0);
            tabFriends.SetState(1);
            tabCreateQuestion.SetState(1);
            inboxContent.gameObject.SetActive(true);
            inboxbottom.gameObject.SetActive(true);
            friendsContent.gameObject.SetActive(false);
            friendsBottom.gameObject.SetActive(false);
            createQuestionContent.SetActive(false);
            messageList.DestroyCurrentList();
            _allButtons.off();
            communityAPI.MessagesInbox(OnGetMessages_callback);
        }

		/// <summary>
		/// Only switches panels and makes no request, so the buttons are turned straight back on.
		/// </summary>
		void LoadCreateQuestion() {
			tabCreateQuestion.SetState (0);
			tabFriends.SetState (1);
			tabInbox.SetState (1);
			inboxContent.gameObject.SetActive (false);
			inboxbottom.gameObject.SetActive (false);
			friendsContent.gameObject.SetActive (false);
			friendsBottom.gameObject.SetActive (false);
			createQuestionContent.SetActive (true);
			_allButtons.on ();
		}

        void LoadFriends() {
            tabFriends.SetState(0);
            tabInbox.SetState(1);
            tabCreateQuestion.SetState(1);
            inboxContent.gameObject.SetActive(false);
            inboxbottom.gameObject.SetActive(false);
            friendsContent.gameObject.SetActive(true);
            friendsBottom.gameObject.SetActive(true);
            createQuestionContent.SetActive(false);
            friendsList.DestroyCurrentList();
            // Buttons stay off until the friends reply arrives, failed or not.
            _allButtons.off();
            friendsAPI.GetFriendsList(GetFriendsListCallback);
            // Empties the search box, and OnSearchValueChanged treats an empty query as showing
            // every row.
            searchFriend.text = string.Empty;
        }

        /// <summary>
        /// On success the stored friends are replaced and the list is rebuilt from them. On failure
        /// the old _friends stays and the list stays empty, because LoadFriends already destroyed
        /// it.
        /// </summary>
        private void GetFriendsListCallback(FriendListResponseVO response) {
            if (response.sucess) {
                _friends = response.data;
                friendsList.DestroyCurrentList();
                friendsList.CreateList(_friends);
                _allButtons.on();
            } else {
                _allButtons.on();
            }
        }

        /// <summary>
        /// A code of 0 counts as success. Unread messages are those whose read field is the string
        /// "0", so read values "0", "1", "0" give the indicator 2. A non-zero code leaves _messages
        /// and the indicator unchanged.
        /// </summary>
        void OnGetMessages_callback(MessageInboxResponseVO response) {
            _allButtons.on();
            if (response.code == 0) {
                _messages = response.data;
                messageList.DestroyCurrentList();
                messageList.CreateList(_messages);
                var unread = 0;
                for (int i = 0; i < _messages.Length; i++) {
                    if (_messages[i].read == "0")
                        unread++;
                }
                messagesIndicator.UpdateValue(unread);
                return;
            } else {
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
        }
        protected override void OnDisable() {
            base.OnDisable();
            // Removes the handlers added in Show, so a later Show registers each of them once
            // again.
            messageList.SelectedItemEvent -= OnSelectedMessageItem;
            friendsList.CreateListItemEvent -= OnCreatedFriendItem;
            friendsList.SelectedItemEvent -= OnSelectedFriendItem;
        }

        /// <summary>
        /// Wires each newly created friend row's send-message action to OnFriendClick.
        /// </summary>
        private void OnCreatedFriendItem(GenericList list, ListItem item) {
            (item as FriendsListItem).OnSendMessage += OnFriendClick;
        }

        /// <summary>
        /// Opens the popup addressed to the friend's user id and club name, with an empty subject
        /// and body, and reloads the inbox at the same time. A null opponent is still stored, but
        /// nothing opens.
        /// </summary>
        private void OnFriendClick(OpponentVO opponent) {
            _currentFriend = opponent;
            if (_currentFriend != null) {
                messagePopUp.Show(_currentFriend.id_user.ToString(), _currentFriend.club_name,string.Empty,string.Empty, false);
                communityAPI.MessagesInbox(OnGetMessages_callback);
            }
        }

        void OnSelectedFriendItem(ListItem item) {
            _currentFriend = item.Data as OpponentVO;
        }

        void OnSelectedMessageItem(ListItem item) {
            _currentMsg = item.Data as MessageVO;
        }

        /// <summary>
        /// Reuses an EnableAllButtons component already on this object or adds one. Service
        /// references come from Core.main. Tab clicks and search edits are wired here once, unlike
        /// the list events, which Show adds on every visit.
        /// </summary>
        protected override void Init() {
            this._allButtons = GetComponent<EnableAllButtons>();
            if (!_allButtons)
                _allButtons = gameObject.AddComponent<EnableAllButtons>();
            communityAPI = Core.main.API.community;
            friendsAPI = Core.main.API.friends;
            messageList.Reset();
            friendsList.Reset();
            this.tabInbox.onClick.AddListener(OnTabInboxClick);
            this.tabFriends.onClick.AddListener(OnTabFriendsClick);
            this.tabCreateQuestion.onClick.AddListener(OnCreateQuestionClick);
            this.searchFriend.onValueChanged.AddListener(OnSearchValueChanged);
            base.Init();

            _moss = Core.main.moss;

        }

        void OnCreateQuestionClick() {
            LoadCreateQuestion();
        }

        void OnTabFriendsClick() {
            LoadFriends();
        }

        void OnTabInboxClick() {
            LoadMessages();
        }

        /// <summary>
        /// Marks an unread message as read on the server before showing it, and this is the only
        /// call that passes true as the popup's final flag. Removing Refresh before adding it keeps
        /// exactly one subscription however often the button is pressed, so closing the popup
        /// reloads the inbox once.
        /// </summary>
        public void OnSeeButton() {

            if (_currentMsg != null) {
                if (_currentMsg.read == "0") {
                    communityAPI.SetMessageRead(_currentMsg.id_message,true);
                }
                messagePopUp.Show(_currentMsg.from_user, _currentMsg.club_name, _currentMsg.subject, _currentMsg.message, true);
                messagePopUp.OnCloseEvent -= Refresh;
                messagePopUp.OnCloseEvent += Refresh;
            }
        }

        private void Refresh(IPopup obj = null) {
            communityAPI.MessagesInbox(OnGetMessages_callback);
        }

        /// <summary>
        /// Replies to the selected sender with "Re: " put before the subject and an empty body.
        /// Closing the popup reloads the inbox, as in OnSeeButton.
        /// </summary>
        public void OnRespondButton() {
            if (_currentMsg != null) {
                messagePopUp.Show(_currentMsg.from_user, _currentMsg.club_name, "Re: "+ _currentMsg.subject, string.Empty, false);
                messagePopUp.OnCloseEvent -= Refresh;
                messagePopUp.OnCloseEvent += Refresh;
            }
        }

        /// <summary>
        /// Marks the selected message unread and reloads the inbox, so the callback counts the
        /// unread messages again.
        /// </summary>
        public void OnNotReadButton() {
            if (_currentMsg != null) {
                communityAPI.SetMessageRead(_currentMsg.id_message, false);
                Refresh();
            }
        }

        /// <summary>
        /// from_user is a string, and only a value that parses as an int opens the profile popup. A
        /// non-numeric sender does nothing.
        /// </summary>
        public void OnViewProfileButton() {
            int id;
            if (_currentMsg != null && int.TryParse(_currentMsg.from_user, out id)) {
                (Core.notify.Show(NotifyType.ProfilePopup) as PlayerProfilePopup).Load(id, false);
            }
        }

    }
}
