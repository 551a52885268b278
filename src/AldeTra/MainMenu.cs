/*
 * Main menu view whose title gets a subtitle: the subtitle key translated with the club name, or
 * empty when no subtitle key is set.
 */
using UnityEngine;
using AldeTra.Interfaces;

namespace AldeTra {
	public class MainMenu : ScreenMainView, IScreenView {
		public string subtitleKey;
		public override void SetTitle() {
			if (title == null) {
				title = topHeader.GetComponentInChildren<ScreenTitle>(true);
			}

			if (title != null && TitleKey != null && TitleKey != string.Empty) {
				title.SetTitle(TitleKey,  string.IsNullOrEmpty(subtitleKey)? string.Empty : MultiLangText.Translate(subtitleKey, Core.main.player.ClubName));
			}
		}
	}
}
