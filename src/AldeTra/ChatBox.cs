/*
 * Chat panel that sends the input text through the shared messaging object, either as game chat or
 * as chat for the tour stored at Show, and echoes it locally under the player's club name.
 * Incoming GAME_CHAT and TOUR_CHAT messages from other users are parsed as JSON and appended. The
 * local player's own messages are skipped because they were already echoed. Show subscribes to
 * messages and Hide unsubscribes, so calls to the two should be paired.
 */
using UnityEngine;
namespace AldeTra {
	using System;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public class ChatBox : PanelView {

		private const string _format = "\n[{0}]<{1}> {2}";
		public bool tourChat;
		public InputField input;
		public Button sendBut;
		public Text history;
		public int maxLines = 10;
		
		
		/// <summary>
		/// Lines kept in display order. history.text is their concatenation, which is what lets
		/// AddLine trim the oldest line by its length.
		/// </summary>
		private List<string> _list = new List<string>();
		private string _clubName;
		private int _idTour; 
		private MossPQ _moss;
		
		public override void Hide() {
			
			if (!_initialized) return;
			
			base.Hide();
			_moss.messageEvent -= OnChatMessage;
			history.text = string.Empty;
		}

		void OnDestroy() {
			this.Hide();
		}
		
		
		/// <summary>
		/// Each piece of the split gets a leading newline again. A history built by
		/// GenerateChatLine starts with a newline, so its first piece is empty and becomes a bare
		/// newline entry.
		/// </summary>
		public void Show(string prevHistory) {
			Show();
			if (string.IsNullOrEmpty(prevHistory)) return;
			string[] lines = prevHistory.Split(new string[] { "\n" }, StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++) {
				string str = lines[i];
				AddLine("\n"+str);
			}
		}
		
		public override void Show()
		{
			
			base.Show();
			
			if (!_initialized) return;
			

			Clear();
			_moss.messageEvent += OnChatMessage;

			if (tourChat) {
				_idTour = Core.main.tourModel.id_tour;
			}
		}
		
		void OnGUI() {
			if (input.isFocused) {
				if (Event.current.type == EventType.keyDown) {
					if (Event.current.keyCode == KeyCode.Return) {
						OnEndEdit();
					}
				}
			}
		}

		protected override void Init() {
			
			base.Init();
			
			_moss = Core.main.moss;
			_clubName = Core.main.player.ClubName;
			
			sendBut.onClick.AddListener(OnEndEdit);
		}

		void OnEndEdit() {
			OnEndEdit(input.text);
		}

		void OnEndEdit(string text) {
			if(text == string.Empty) return;
			
			if (!tourChat) {
				_moss.SendGameChatMessage(text);
			}else {
				_moss.TourSendChatMessage(text, _idTour);
			}

			AddLine(_clubName, text);
			input.text = string.Empty;
		}
		
		void OnChatMessage(string command, string message, Moss<PQMossUserVO>.User user) {
			switch (command) {
				case "GAME_CHAT":
					if (user.id != Core.main.player.UserID.ToString()) {
						WriteMessage (user.data.clubName, message);
					}
				break;
				case "TOUR_CHAT":
				if (tourChat) {
					if (user.id != Core.main.player.UserID.ToString()) {
						
						WriteMessage (user.data.clubName, message);
					}
				}
				break;
			}
			
		}
		
		void WriteMessage (string club, string message) {
			ChatVO chatVo = JsonUtility.FromJson<ChatVO>(message);

			if (!string.IsNullOrEmpty(chatVo.chat)) {
				AddLine(club,chatVo.chat);
			}
		}


		private void AddLine(string str) {
			// The oldest line is dropped only once the count is above maxLines, so up to maxLines
			// + 1 lines stay, which is 11 with the default of 10.
			if (_list.Count > maxLines) {
				var remove = _list [0];
				_list.RemoveAt(0);
				history.text = history.text.Remove(0, remove.Length);
			}
			_list.Add(str);
			if(history == null || history.gameObject == null){
				Log.doLog(gameObject.GetInstanceID() + " WAT: "+ history);
			}
			try
			{
				history.text += str;
			}
			catch (Exception)
			{
			}
			history.rectTransform.SetTop(0);
		}
		
		private void AddLine(string nome, string message) {
			AddLine(GenerateChatLine(nome, message));
		}

		public void Clear() {
			Log.doLog("Clear!");
			input.text = string.Empty;
			_list.Clear();
			history.text = string.Empty;
		}
		
		/// <summary>
		/// At 14:05, club Lions and message hi give a newline followed by [14:05]&lt;Lions&gt; hi.
		/// </summary>
		public static string GenerateChatLine(string clubname, string message) {
			return string.Format(_format, DateTime.Now.ToString("HH:mm"),clubname, message);
		}
	}
}
