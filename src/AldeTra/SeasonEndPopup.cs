/*
 * Shows the player's last-season summary. Show activates the popup, clears the texts, requests the
 * summary from the user API, fades in the overlay and hides the trophy. On success the callback
 * clears the player's new-season flag, copies the response into the serialized _data cache, and
 * fills the title, rank, trophy and descriptions with translated text. Closing raises OnCloseEvent
 * before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class SeasonEndPopup : Popup
    {
        public Text title;
        public Text rank;
        public Text description1;
        public Text description2;
        public Image trophy;
        public Sprite[] trophies;

        private bool _initiated;
        private UserAPI _userApi;
        private PlayerController _player;

        //cache the last user params
        [SerializeField] private SeasonSummaryVO _data;

        private void Init()
        {
            _initiated = true;
            _userApi = Core.main.API.user;
            _player = Core.main.player;

            _overlay = GetComponent<Image>();
        }

        public override void Show(string message = "")
        {
            gameObject.SetActive(true);
            // Init runs lazily on the first Show, so the API, the player and the overlay are set
            // before they are used below.
            if (!_initiated) Init();

            //reset            
            description2.text = description1.text = rank.text = title.text = string.Empty;

            _userApi.UserLastSeasonSummary(LastSeasonSummary_callback);

            //overlay
            WithOverlay = true;
            if (WithOverlay)
            {
                LeanTween.cancel(_overlay.gameObject);
                _overlay.FadeIn(0.6f);
            }
            else
            {
                _overlay.enabled = false;
            }

            if (TimeUntilClose > 0)
            {
                // With a positive TimeUntilClose, the popup hides itself after that many seconds
                // through Invoke by method name.
                Invoke("Hide", TimeUntilClose);
            }

            // The trophy stays hidden until a successful response sets its sprite.
            trophy.gameObject.SetActive(false);
            trophy.sprite = null;

            _overlay.rectTransform.ScaleAnim(0.6f, 1.2f, 1f);
        }

        private void LastSeasonSummary_callback(LastSeasonSummaryResponseVO response)
        {
            if (response.code == 0)
            {
                // The flag is cleared only on success, so a failed request leaves it set.
                _player.NewSeasonInfo = false;
                // The current month, as a four-digit year, a slash and a two-digit month, is
                // passed to the description texts.
                string month = System.DateTime.Today.ToString("yyyy/MM");


                //add extra values
                _data.id_user = Core.main.player.UserID.ToString();
                _data.id_season = response.data.id_season.ToString();
                _data.id_division = response.data.id_division.ToString();
                _data.id_country = response.data.id_country.ToString();
                _data.ranking = response.data.ranking;
                _data.points = response.data.points.ToString();
                _data.club_name = response.data.club_name;
                _data.played = response.data.played.ToString();
                _data.matches_win = response.data.matches_win.ToString();
                _data.matches_lost = response.data.matches_lost.ToString();
                _data.goals_scored = response.data.goals_scored.ToString();
                _data.goals_conceded = response.data.goals_conceded.ToString();
                _data.penalty_points = response.data.penalty_points;
                _data.quotas = response.data.quotas;
                //Fill the fields
                title.text = MultiLangText.Translate("season_summary_title", response.data.id_season.ToString(), _player.Division.ToString());
                rank.text = MultiLangText.Translate("rank_number", response.data.ranking.ToString());

                trophy.gameObject.SetActive(true);
                // Ranks 1 to 3 each get their own trophy, and any higher rank uses the third. For
                // example, rank 7 gives min(7, 3) − 1 = index 2.
                trophy.sprite = trophies[Mathf.Min(response.data.ranking, 3)-1];

                // With penalty points, the penalty text comes first, then a blank line, then the
                // usual quotas text.
                if (response.data.penalty_points > 0)
                {
                    description1.text = MultiLangText.Translate("season_summary_desc_penalty", response.data.penalty_points.ToString(), response.data.played.ToString());
                    description1.text += "\n\n" + MultiLangText.Translate("season_summary_desc1", StringUtil.FormatCredits(response.data.quotas), month);
                }
                else
                    description1.text = MultiLangText.Translate("season_summary_desc1", StringUtil.FormatCredits(response.data.quotas), month);

                description2.text = MultiLangText.Translate("season_summary_desc2", month);
            }
        }

        public void OnCloseClicked()
        {
            OnCloseEvent.SafeInvoke(this);
            Hide();
        }
    }
}
