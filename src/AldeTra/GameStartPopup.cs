/*
 * Fills the pre-match popup from Core.main.gameModel and Core.main.player: spectator count, a
 * title chosen by game type, team names, each side's name-and-points line, and logos. When
 * model.first is true the player's club is the left side; otherwise the opponent's is. Hide
 * deactivates the object after the base hide. GameEndPopup derives from this class and reuses
 * these fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldeTra
{
    public class GameStartPopup : PanelView
    {
        public Image logo1, logo2;
        /// <summary>
        /// team1 fields are the left side and team2 fields the right side.
        /// </summary>
        public Text title, teamName1, teamName2, team1Points, team2Points, spectators;

        protected override void Init()
        {
            base.Init();
        }

        public override void Show()
        {
            base.Show();

            GameModel model = Core.main.gameModel;
            PlayerController player = Core.main.player;

            gameObject.SetActive(true);
            // Inserts attendance into the translated format string with string.Format.
            spectators.text = string.Format(MultiLangText.Translate("game_intro_spectators"), model.stadium.assistance);

            // Types other than tour, league and duel fall through to a fixed placeholder title.
            switch (model.type)
            {
                case "tour":
                    // The tour title is the capitalized translation followed by a space and the
                    // tour's name.
                    this.title.text = MultiLangText.TranslateCapitalize("tour") + " " + model.tour.name;
                    break;
                case "league":
                    title.text = MultiLangText.Translate("league_game");
                    break;
                case "duel":
                    title.text = MultiLangText.Translate("friendly_game");
                    break;
                default:
                    title.text = "game type not found!";
                    break;
            }

            // Both branches set the same fields with the sides swapped.
            if (model.first)
            {
                teamName1.text = player.ClubName;
                teamName2.text = model.opponent.club_name;
                team1Points.text = string.Format(MultiLangText.Translate("game_intro_team_stats"), player.Name, player.Points);
                team2Points.text = string.Format(MultiLangText.Translate("game_intro_team_stats"), model.opponent.name, model.opponent.points);
                logo1.sprite = Core.main.gameData.GetLogoById(player.LogoId);
                logo1.SetNativeSize();
                logo2.sprite = Core.main.gameData.GetLogoById(model.opponent.logo);
                logo2.SetNativeSize();
            }
            else
            {
                teamName1.text = model.opponent.club_name;
                teamName2.text = player.ClubName;
                logo1.sprite = Core.main.gameData.GetLogoById(model.opponent.logo);
                logo1.SetNativeSize();
                logo2.sprite = Core.main.gameData.GetLogoById(player.LogoId);
                logo2.SetNativeSize();
                team1Points.text = string.Format(MultiLangText.Translate("game_intro_team_stats"), model.opponent.name, model.opponent.points);
                team2Points.text = string.Format(MultiLangText.Translate("game_intro_team_stats"), player.Name, player.Points);
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Deactivated after the base hide has run.
            gameObject.SetActive(false);
        }
    }
}
