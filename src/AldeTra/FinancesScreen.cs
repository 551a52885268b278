/*
 * Shows the club's weekly and season income and expense breakdown, together with the current
 * sponsor contract. Show snaps the panel closed, requests credits, financial records and sponsor
 * details, and subscribes to player data updates, which Hide unsubscribes again. The financials
 * callback stores week, season and credit data. UpdateTextValues then sums each record into a
 * per-category total by activity type and writes the totals into Text components found under three
 * containers, by child order. The open and close buttons slide the sheet and the wood board
 * between two fixed Y positions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
	/// <summary>
	/// ExecuteInEditMode makes Unity run this component's lifecycle methods in the editor as well
	/// as in play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class FinancesScreen : ScreenViewBase, Interfaces.IScreenView {

		/// <summary>
		/// State ids taken by GotoState. Any other value makes it do nothing.
		/// </summary>
		public const int CLOSED = 1;
		public const int OPENED = 2;
		/// <summary>
		/// Target Y positions for the sheet and the wood board in each state. Closed puts the sheet
		/// at -246 and the board at 89, and opened reverses that to 89 and -402.
		/// </summary>
		public const int StateClosed_sheetY = -246;
		public const int StateClosed_woodY = 89;
		public const int StateOpened_sheetY = 89;
		public const int StateOpened_woodY = -402;
		/// <summary>
		/// Length of each slide in seconds when GotoState animates.
		/// </summary>
		public const float AnimTime = 0.7f;

		[Header("Finances")]
		public RectTransform sheet;
		public RectTransform woodBoard;
		public Text ballanceLabel;
		public GameObject generalValuesContainer;
		public GameObject weekValuesContainer;
		public GameObject seasonValuesContainer;
		public Button openButton;
		public Button closeButton;

		[Header("Sponsors")]
		public Button sponsorButton;
		public Text MySponsorValue;
		public Text MySponsorTime;
		public Image MySponsorImage;



		private StatsAPI _statsApi;
		private PlayerController _player;
		/// <summary>
		/// Text components of the week, season and general containers in hierarchy order, inactive
		/// ones included. UpdateTextValues addresses them by index, so the week and season arrays
		/// need at least 13 entries and the general array at least 4.
		/// </summary>
		private Text[] _weekValues;
		private Text[] _seasonValues;
		private Text[] _generalValues;
		[SerializeField]
		private FinanceVO _data;

		private IPopup _popUp;


		/// <summary>
		/// Running totals per category for the week (_w) and the season (_s). All are reset to 0 at
		/// the top of UpdateTextValues, so each reply is summed from scratch rather than added to
		/// the last one.
		/// </summary>
		double _tickets_w = 0;
		double _expanses_others_w = 0;
		double _sponsors_w = 0;
		double _interest_positive_w = 0;
		double _interest_negative_w = 0;
		double _maintenance_w = 0;
		double _salaries_w = 0;
		double _winnings_others_w = 0;
		double _taxes_tour_w = 0;
		double _awards_w = 0;
		double _expanses_general_w = 0;
		double _winnings_general_w = 0;
		double _losses_general_w = 0;
		double _diffW = 0;

		double _tickets_s = 0;
		double _expanses_others_s = 0;
		double _sponsors_s = 0;
		double _interest_positive_s = 0;
		double _interest_negative_s = 0;
		double _maintenance_s = 0;
		double _salaries_s = 0;
		double _winnings_others_s = 0;
		double _taxes_tour_s = 0;
		double _awards_s = 0;
		double _expanses_general_s = 0;
		double _winnings_general_s = 0;
		double _losses_general_s = 0;
		double _diffS = 0;

		private SponsorsAPI _api;
		private string _folder;
		/// <summary>
		/// Pairs a formatted fee with a translated period in OnSponsorsUser_callback.
		/// </summary>
		private const string _format = "{0} / {1}";


		/// <summary>
		/// Unsubscribes only when _player is set, which Init does.
		/// </summary>
		public override void Hide() {
			if (_player)
				_player.OnUserDataUpdated -= OnUserData;
			base.Hide();
		}

		/// <summary>
		/// The sponsor panel is hidden and the sheet placed closed, without animation, before any
		/// reply arrives. Removing OnUserData before adding it keeps one subscription across
		/// repeated Show calls.
		/// </summary>
		public override void Show() {
			base.Show();
			Core.main.moss.GetUserCredits(Core.main.player.GetCredits_callback);
			MySponsorImage.transform.parent.gameObject.SetActive(false);
			GotoState(FinancesScreen.CLOSED);
			_statsApi.GetFinancials(OnGetFinancials_callback);
			UpdateMySponsor();
			_player.OnUserDataUpdated -= OnUserData;
			_player.OnUserDataUpdated += OnUserData;
		}

		/// <summary>
		/// A sponsor counts as active only when it is present and its id is above 0. In that case
		/// the sprite is loaded from the configured folder and the contract details are requested.
		/// Otherwise placeholders are written and OpenSponsor runs, which in this branch shows the
		/// first popup panel, so showing the screen without a sponsor opens that panel at once.
		/// </summary>
		private void UpdateMySponsor() {
			var sponsor = Core.main.player.Sponsor;
			if (sponsor != null && sponsor.id > 0) {
				MySponsorImage.transform.parent.gameObject.SetActive(true);
				Core.main.gameData.GetSponsorSprite(_folder + sponsor.image, OnSponsorProgress, OnSponsorComplete);
				_api.MySponsor(OnSponsorsUser_callback);
			} else {
				sponsorButton.interactable = true;
				MySponsorImage.sprite = null;
				MySponsorImage.transform.parent.gameObject.SetActive(false);
				MySponsorValue.text = "-/-";
				MySponsorTime.text = "-/-";
				OpenSponsor();
			}
		}

		/// <summary>
		/// Writes the fee as "&lt;fee&gt; / &lt;week&gt;" and uses the singular word only when
		/// contract_time is exactly 1: a contract_time of 3 gives "3 " followed by the translated
		/// "weeks". A non-zero code leaves the placeholders or the previous text in place.
		/// </summary>
		private void OnSponsorsUser_callback(SponsorUserResponseVO response) {
			if (response.code == 0) {

				string value = string.Format(_format, StringUtil.FormatCredits(response.data.fee.ToString()), MultiLangText.Translate("week"));
				MySponsorValue.text = value;
				MySponsorTime.text = response.data.contract_time + " " + (response.data.contract_time == 1 ? MultiLangText.Translate("week") : MultiLangText.Translate("weeks"));

			} else {
			}
		}

		/// <summary>
		/// Refreshes the sponsor section after every successful player data update.
		/// </summary>
		private void OnUserData(bool success) {
			if (success) {
				UpdateMySponsor();
			}
		}

		private void OnSponsorProgress(BestHTTP.HTTPRequest originalRequest, long downloaded, long downloadLength) {
		}

		/// <summary>
		/// SetNativeSize resizes the image to the sprite's own size. Every rect value is therefore
		/// captured first and written back afterwards, which keeps the laid-out box and only swaps
		/// the sprite.
		/// </summary>
		private void OnSponsorComplete(string id, Sprite sprite) {
			var transform = MySponsorImage.rectTransform;
			var sizedelta = new Vector2(transform.sizeDelta.x, transform.sizeDelta.y);
			var anchoredPosition = new Vector2(transform.anchoredPosition.x, transform.anchoredPosition.y);
			var pivot = new Vector2(transform.pivot.x, transform.pivot.y);
			var offsetMin = new Vector2(transform.offsetMin.x, transform.offsetMin.y);
			var offsetMax = new Vector2(transform.offsetMax.x, transform.offsetMax.y);
			var anchorMin = new Vector2(transform.anchorMin.x, transform.anchorMin.y);
			var anchorMax = new Vector2(transform.anchorMax.x, transform.anchorMax.y);
			MySponsorImage.sprite = sprite;
			MySponsorImage.SetNativeSize();
			MySponsorImage.rectTransform.sizeDelta = sizedelta;
			MySponsorImage.rectTransform.pivot = pivot;
			MySponsorImage.rectTransform.anchoredPosition = anchoredPosition;
			MySponsorImage.rectTransform.offsetMin = offsetMin;
			MySponsorImage.rectTransform.offsetMax = offsetMax;
			MySponsorImage.rectTransform.anchorMin = anchorMin;
			MySponsorImage.rectTransform.anchorMax = anchorMax;
		}

		/// <summary>
		/// Caches the services and settings and collects the value Text arrays once. The open and
		/// close buttons always animate.
		/// </summary>
		protected override void Init() {
			base.Init();
			_api = Core.main.API.sponsors;
			_player = Core.main.player;
			_weekValues = weekValuesContainer.GetComponentsInChildren<Text>(true);
			_seasonValues = seasonValuesContainer.GetComponentsInChildren<Text>(true);
			_generalValues = generalValuesContainer.GetComponentsInChildren<Text>(true);
			_statsApi = Core.main.API.stats;
			_folder = Core.settings.SponsorsFolder;
			openButton.onClick.AddListener(GotoStateOpened);
			closeButton.onClick.AddListener(GotoStateClosed);

		}

		/// <summary>
		/// With anim the two rects slide with easeOutCirc over AnimTime, and without it they jump,
		/// as in Show. The open button is visible only in the closed state and the close button
		/// only in the opened state.
		/// </summary>
		private void GotoState(int state, bool anim = false) {
			switch (state) {
			case CLOSED:
				openButton.gameObject.SetActive(true);
				closeButton.gameObject.SetActive(false);
				if (anim) {
					sheet.SlideY(StateClosed_sheetY, AnimTime, 0f).setEase(LeanTweenType.easeOutCirc);
					woodBoard.SlideY(StateClosed_woodY, AnimTime, 0f).setEase(LeanTweenType.easeOutCirc);
				} else {
					sheet.SetY(StateClosed_sheetY);
					woodBoard.SetY(StateClosed_woodY);
				}
				break;
			case OPENED:
				openButton.gameObject.SetActive(false);
				closeButton.gameObject.SetActive(true);
				if (anim) {
					sheet.SlideY(StateOpened_sheetY, AnimTime, 0f).setEase(LeanTweenType.easeOutCirc);
					woodBoard.SlideY(StateOpened_woodY, AnimTime, 0f).setEase(LeanTweenType.easeOutCirc);
				} else {
					sheet.SetY(StateOpened_sheetY);
					woodBoard.SetY(StateOpened_woodY);
				}
				break;
			}
		}

		/// <summary>
		/// Replies that arrive after the screen is hidden are dropped, and only code 0 counts as
		/// success. Local credits are updated only for a positive value, but _data.credits takes
		/// the reply's value whatever it is.
		/// </summary>
		private void OnGetFinancials_callback(GetFinancialsResponseVO response) {
			if (!IsShown)
				return;
			
			if (response.code == 0) {
				if (response.data.credits > 0) {
					Core.main.player.UpdateLocalCredits(response.data.credits);
				}
				_data.week = response.data.week;
				_data.season = response.data.season;
				_data.credits = response.data.credits;
				UpdateTextValues();
			}
		}

		/// <summary>
		/// Each record's value is parsed with double.TryParse under the current culture. Unparsable
		/// values and activity ids not listed here add nothing. Type ids "22" and "24" both go into
		/// awards, and several ids share the other-expenses and other-winnings buckets.
		/// </summary>
		private void UpdateTextValues() {
			_tickets_w = _expanses_others_w = _sponsors_w = _interest_positive_w = _interest_negative_w = _maintenance_w = _salaries_w = _winnings_others_w = _taxes_tour_w = _awards_w = _expanses_general_w = _winnings_general_w = _losses_general_w = _diffW = 0;
			_tickets_s = _expanses_others_s = _sponsors_s = _interest_positive_s = _interest_negative_s = _maintenance_s = _salaries_s = _winnings_others_s = _taxes_tour_s = _awards_s = _expanses_general_s = _winnings_general_s = _losses_general_s = _diffS = 0;
			int i = 0;
			double result;

			for (; i < _data.week.Length; i++) {
				if (double.TryParse(_data.week[i].value, out result)) {

					switch (_data.week[i].id_activity_type) {
					case "0":
						_tickets_w += result;
						break;
					case "24":
						_awards_w += result;
						break;
					case "1":
					case "2":
					case "19":
					case "25":
						_expanses_others_w += result;
						break;
					case "3":
						_sponsors_w += result;
						break;
					case "4":
						_interest_positive_w += result;
						break;
					case "5":
						_interest_negative_w += result;
						break;
					case "6":
						_maintenance_w += result;
						break;
					case "7":
						_salaries_w += result;
						break;
					case "8":
					case "9":
					case "10":
					case "27":
						_winnings_others_w += result;
						break;
					case "11":
						_taxes_tour_w += result;
						break;
					case "22":
						_awards_w += result;
						break;
					case "23":
						_expanses_general_w += result;
						break;
					}
				}
			}

			for (i = 0; i < _data.season.Length; i++) {
				if (double.TryParse(_data.season[i].value, out result)) {
					switch (_data.season[i].id_activity_type) {
					case "0":
						_tickets_s += result;
						break;
					case "24":
						_awards_s += result;
						break;
					case "1":
					case "2":
					case "19":
					case "25":
						_expanses_others_s += result;
						break;
					case "3":
						_sponsors_s += result;
						break;
					case "4":
						_interest_positive_s += result;
						break;
					case "5":
						_interest_negative_s += result;
						break;
					case "6":
						_maintenance_s += result;
						break;
					case "7":
						_salaries_s += result;
						break;
					case "8":
					case "9":
					case "10":
					case "27":
						_winnings_others_s += result;
						break;
					case "11":
						_taxes_tour_s += result;
						break;
					case "22":
						_awards_s += result;
						break;
					case "23":
						_expanses_general_s += result;
						break;
					}
				}
			}
			// Income sums tickets, sponsors, positive interest, other winnings and awards, and
			// losses sum the remaining six buckets. With week tickets of 100 and salaries of 40
			// only, winnings are 100, losses 40 and _diffW 60.
			_winnings_general_w = _tickets_w + _sponsors_w + _interest_positive_w + _winnings_others_w + _awards_w;
			_losses_general_w = _expanses_others_w + _interest_negative_w + _maintenance_w + _salaries_w + _taxes_tour_w + _expanses_general_w;
			_winnings_general_s = _tickets_s + _sponsors_s + _interest_positive_s + _winnings_others_s + _awards_s;
			_losses_general_s = _expanses_others_s + _interest_negative_s + _maintenance_s + _salaries_s + _taxes_tour_s + _expanses_general_s;
			_diffW = _winnings_general_w - _losses_general_w;
			_diffS = _winnings_general_s - _losses_general_s;


			// Rows 0 to 4 are income lines with a "+" prefix, and row 5 shows the income total
			// through its CreditsText component. The season container uses the same layout.
			_weekValues[0].text = "+" + StringUtil.FormatCredits(_tickets_w);
			_weekValues[1].text = "+" + StringUtil.FormatCredits(_sponsors_w);
			_weekValues[2].text = "+" + StringUtil.FormatCredits(_interest_positive_w);
			_weekValues[3].text = "+" + StringUtil.FormatCredits(_awards_w);
			_weekValues[4].text = "+" + StringUtil.FormatCredits(_winnings_others_w);
			_weekValues[5].GetComponent<CreditsText>().UpdateText(_winnings_general_w);

			_seasonValues[0].text = "+" + StringUtil.FormatCredits(_tickets_s);
			_seasonValues[1].text = "+" + StringUtil.FormatCredits(_sponsors_s);
			_seasonValues[2].text = "+" + StringUtil.FormatCredits(_interest_positive_s);
			_seasonValues[3].text = "+" + StringUtil.FormatCredits(_awards_s);
			_seasonValues[4].text = "+" + StringUtil.FormatCredits(_winnings_others_s);
			_seasonValues[5].GetComponent<CreditsText>().UpdateText(_winnings_general_s);

			// Rows 6 to 9 are expense lines with a "-" prefix, and row 10 merges the other and
			// general expenses.
			_weekValues[6].text = "-" + StringUtil.FormatCredits(_maintenance_w);
			_weekValues[7].text = "-" + StringUtil.FormatCredits(_salaries_w);
			_weekValues[8].text = "-" + StringUtil.FormatCredits(_interest_negative_w);
			_weekValues[9].text = "-" + StringUtil.FormatCredits(_taxes_tour_w);

			_weekValues[10].text = "-" + StringUtil.FormatCredits(_expanses_others_w + _expanses_general_w);


			// Total losses are passed to CreditsText negated. The difference gets a "+" only when
			// it is above zero, so 60 shows "+" before the formatted 60, while 0 or a negative
			// value gets no prefix.
			_weekValues[11].GetComponent<CreditsText>().UpdateText(-_losses_general_w);
			_weekValues[12].text = (_diffW > 0 ? "+" : string.Empty) + StringUtil.FormatCredits(_diffW);

			_seasonValues[6].text = "-" + StringUtil.FormatCredits(_maintenance_s);
			_seasonValues[7].text = "-" + StringUtil.FormatCredits(_salaries_s);
			_seasonValues[8].text = "-" + StringUtil.FormatCredits(_interest_negative_s);
			_seasonValues[9].text = "-" + StringUtil.FormatCredits(_taxes_tour_s);
			_seasonValues[10].text = "-" + StringUtil.FormatCredits(_expanses_others_s + _expanses_general_s);
			_seasonValues[11].GetComponent<CreditsText>().UpdateText(-_losses_general_s);
			_seasonValues[12].text = (_diffS > 0 ? "+" : string.Empty) + StringUtil.FormatCredits(_diffS);

			// The general block shows week figures: income, losses, the week difference and the
			// stored credits. The balance label takes CreditsText's positive or negative color,
			// and at exactly 0 it copies the color of the first general value.
			_generalValues[0].text = StringUtil.FormatCredits(_winnings_general_w);
			_generalValues[1].text = StringUtil.FormatCredits(_losses_general_w);
			CreditsText ballanceCredits = _generalValues[2].GetComponent<CreditsText>();
			ballanceCredits.UpdateText(_diffW);
			ballanceLabel.color = _diffW > 0 ? ballanceCredits.Positive : (_diffW < 0 ? ballanceCredits.Negative : _generalValues[0].color);
			_generalValues[3].GetComponent<CreditsText>().UpdateText(_data.credits);
		}

		public void GotoStateClosed() {
			GotoState(CLOSED, true);
		}

		public void GotoStateOpened() {
			GotoState(OPENED, true);
		}

		/// <summary>
		/// With an active sponsor, an info popup with the translated "active_sponsor" text is shown
		/// and kept in _popUp. Otherwise the first entry of popupPanels is shown, which needs an
		/// IPopup component on it.
		/// </summary>
		public void OpenSponsor() {
			var sponsor = Core.main.player.Sponsor;
			if (sponsor != null && sponsor.id > 0) {
				_popUp = Core.notify.Show(NotifyType.Info, string.Empty, MultiLangText.Translate("active_sponsor"), false);
			} else {
				popupPanels[0].GetComponent<IPopup>().Show(string.Empty);
			}
		}

	}
}
