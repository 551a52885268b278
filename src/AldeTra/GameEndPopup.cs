/*
 * Shows the end-of-match screen. Show(questions, type) stores the question set and game type, then
 * runs Show, which reads Core.main.gameModel and Core.main.player to fill in the score, team
 * names, league point changes and logos, ordered by whether the player is first. When the type
 * contains "tour", a Timer built with 3 counts down on timerText, is advanced by Update every
 * frame, and calls ExitGame when it ends. For other types, one random roll may open a purchase
 * popup. ShowHome and ShowQuestions switch between the summary page and a rebuilt question list,
 * and ExitGame stops the timer, clears the game model and loads a lobby scene.
 */
using AldeTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldeTra
{
    public class GameEndPopup : GameStartPopup
    {
        /// <summary>
        /// Filled by Show with model.score1 and model.score2, in that order.
        /// </summary>
        public Text score;

        /// <summary>
        /// Countdown text, visible only for tour games and hidden for every other type.
        /// </summary>
        public Text timerText;

        /// <summary>
        /// Visible only when the game end status is CANCELED.
        /// </summary>
        public Text statusText;
        
        public GameObject homePage, questionsPage;

        public GenericList questionsList;

        /// <summary>
        /// Only the button that leads away from the current page is visible, so each one switches
        /// to the other page.
        /// </summary>
        public Button questionButton, statsButton;

        /// <summary>
        /// Colors for the league point-change texts: positive for a difference of zero or more,
        /// negative below zero.
        /// </summary>
        public Color negative;
        public Color positive;
        
        /// <summary>
        /// Set by Show(questions, type) and used to rebuild the question list each time
        /// ShowQuestions runs.
        /// </summary>
        private QuestionData[] _questions;

        /// <summary>
        /// Created only for tour games and null otherwise, which is why Update and ExitGame check
        /// it first.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Game type from Show(questions, type). It must be set before the parameterless Show or
        /// ExitGame runs, because both call Contains on it.
        /// </summary>
        private string _type;
        
        protected override void Init()
        {
            base.Init();
        }

        public void ExitGame()
        {
            Log.doLog("Exit game");
            //stop timer
            if (_timer != null)
            {
                _timer.Stop();
            }
            Core.main.gameModel = null;
            // Any type containing "tour" returns to the tour lobby; every other type goes to the
            // main lobby.
            if (_type.Contains("tour"))
            {
                SceneManager.LoadScene("TourLobby");
            }
            else
            {
                SceneManager.LoadScene("Lobby");
            }
        }

        public void ShowHome()
        {
            questionButton.gameObject.SetActive(true);
            statsButton.gameObject.SetActive(false);
            
            homePage.SetActive(true);
            questionsPage.SetActive(false);
        }

        public void ShowQuestions()
        {
            questionButton.gameObject.SetActive(false);
            statsButton.gameObject.SetActive(true);
            
            homePage.SetActive(false);
            questionsPage.SetActive(true);

            // The list is destroyed and recreated on every call, so opening the page again does
            // not duplicate entries.
            questionsList.DestroyCurrentList();
            questionsList.CreateList(_questions);
            //enable transitions
            questionsList.GetComponentInChildren<TransitionIn>().Play();
        }

        public void Show(QuestionData[] questions, string type)
        {
            _type = type;
            _questions = questions;
            // Calls the override below, which reads the _type stored above.
            Show();
        }

        private void Update()
        {
            if (_timer != null)
            {
                // Advances the countdown once per frame from this component's Update.
                _timer.Update();
            }
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            // Each time the popup opens, it starts on the summary page.
            ShowHome();
            GameModel model = Core.main.gameModel;
            PlayerController player = Core.main.player;

            statusText.gameObject.SetActive(model.gameEndData.status == GameEndData.GameStatus.CANCELED);

            if (_type.Contains("tour"))
            {
                // Interval 3 matches the "3" shown before the first tick.
                _timer = new Timer(3);
                _timer.EndTimer.AddListener(delegate { ExitGame(); });
                timerText.gameObject.SetActive(true);
                timerText.text = MultiLangText.Translate("time_to_return_to_tour", new[] { "3" });
                
                _timer.TickTimer.AddListener(delegate
                {
                    // Remaining time is interval minus currentTime, truncated by the int cast. For
                    // example, interval 3 and currentTime 1.4 give 1.6, shown as 1.
                    timerText.text = MultiLangText.Translate("time_to_return_to_tour", new[] { ((int) (_timer.interval - _timer.currentTime)).ToString() });
                });
                _timer.Start();    
            }
            else
            {
                timerText.gameObject.SetActive(false);
				
				// A single roll from Random.value picks the band; at most one purchase popup opens
				// per Show.
				var dice = Random.value;
				var shoe = player.ActiveShoe;
				// Uses shoe id "0" when no shoe is active. A null or low-effect result makes the
				// shoe prompt eligible.
				var currentShoe = Core.main.gameData.GetShoeByID(shoe != null ? shoe.id.ToString() : "0");
				// The player has lost when their side scored less: score1 if first, otherwise
				// score2. A draw is not a loss. For example, 1-2 is a loss when first and not a
				// loss when second.
				var hasLost = (model.first && model.score1 < model.score2) || (!model.first && model.score2 < model.score1);
				if (hasLost)
				{
					// A loss gives a 15% chance. The goalkeeper prompt takes precedence over the
					// shoe prompt when its level and credit conditions hold.
					if (dice <= 0.15f)
					{
						if (player.Keeper.level.id < 5 && player.Credits >= 100)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat")) as PopUpBuy;
							p.screenType = ScreenTypes.GoalKeeper;							
						}
						else if (currentShoe == null || currentShoe.effect < 5)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_shoes")) as PopUpBuy;
							p.screenType = ScreenTypes.Store;							
						}
					}
				}
				else
				{
					// On a non-loss the bands do not overlap: dice up to 0.05 (5%) tries add-ons
					// in the order blackout, dog, vuvuzela; above 0.05 up to 0.15 (10%) tries
					// equipment; above 0.15 up to 0.35 (20%) tries stadium or joker. For example,
					// 0.12 lands only in the equipment band.
					if (dice <= 0.05f)
					{
						if (player.Credits > 0 && !player.HasBlackout)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_addon_blackout")) as PopUpBuy;
							p.screenType = ScreenTypes.Store;
						}
						else if (player.Credits > 0 && !player.HasRabidDog)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_addon_dog")) as PopUpBuy;
							p.screenType = ScreenTypes.Store;
						}
						else if (player.Credits > 0 && !player.HasVuvuzela)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_addon_vuvuzela")) as PopUpBuy;
							p.screenType = ScreenTypes.Store;
						}
					}
					else if (dice <= 0.15f)
					{
						if (player.Credits > 3000)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_equipment", new string[]{player.Keeper.name})) as PopUpBuy;
							p.screenType = ScreenTypes.Store;
						}
					}
					else if (dice <= 0.35f)
					{
						// The stadium prompt needs the player to be first and attendance to be at
						// least 80% of capacity; for example, 800 of 1000 qualifies. The float
						// cast stops integer division from giving 0 below full capacity.
						if (model.first && model.stadium.assistance / (float) model.stadium.capacity >= 0.8f && player.Credits >= 1500)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_stadium")) as PopUpBuy;
							p.screenType = ScreenTypes.Stadium;
						}
						else if (player.Credits > 1500 && !player.HasJoker)
						{
							var p = Core.notify.Show(NotifyType.BuyIncentivePopup, string.Empty,  MultiLangText.Translate("buy_message_defeat_addon_joker")) as PopUpBuy;
							p.screenType = ScreenTypes.Store;		
						}
					}
				}
            }
            // Replaces the spectator text set by the base popup, passing attendance as a
            // translation argument.
            spectators.text = MultiLangText.Translate("game_intro_spectators", new string[]{model.stadium.assistance.ToString()});
            score.text = string.Format("{0} - {1}", model.score1, model.score2);
            // When model.first, the player's club is on the left; otherwise it is on the right.
            // Points, colors and logos follow the same order.
            if (model.first)
            {
                teamName1.text = player.ClubName;
                teamName2.text = model.opponent.club_name;

                if (model.type == "league")
                {
                    // The format "+#;-#;0" prints a signed difference: 3 becomes "+3", -2 becomes
                    // "-2" and 0 becomes "0".
                    team1Points.text = MultiLangText.Translate("game_end_team_stats",new string[]{model.gameEndData.pointsDif.ToString("+#;-#;0"),model.gameEndData.points.ToString()});
                    team2Points.text = MultiLangText.Translate("game_end_team_stats",new string[]{model.gameEndData.pointsDifOp.ToString("+#;-#;0"),model.gameEndData.pointsOp.ToString()});
                    team1Points.color = model.gameEndData.pointsDif >= 0 ? positive : negative;
                    team2Points.color = model.gameEndData.pointsDifOp >= 0 ? positive : negative;
                }
                else
                {
                    // Non-league games show no point lines.
                    team1Points.text = team2Points.text = string.Empty;
                }


                logo1.sprite = Core.main.gameData.GetLogoById(player.LogoId);
                logo1.SetNativeSize();
                logo2.sprite = Core.main.gameData.GetLogoById(model.opponent.logo);
                logo2.SetNativeSize();
            }
            else
            {
                teamName1.text = model.opponent.club_name;
                teamName2.text = player.ClubName;
                if (model.type == "league")
                {
                    team1Points.text = MultiLangText.Translate("game_end_team_stats",new string[]{model.gameEndData.pointsDifOp.ToString("+#;-#;0"),model.gameEndData.pointsOp.ToString()});
                    team2Points.text = MultiLangText.Translate("game_end_team_stats",new string[]{model.gameEndData.pointsDif.ToString("+#;-#;0"),model.gameEndData.points.ToString()});
                    team1Points.color = model.gameEndData.pointsDifOp >= 0 ? positive : negative;
                    team2Points.color = model.gameEndData.pointsDif >= 0 ? positive : negative;
                }
                else
                {
                    team1Points.text = team2Points.text = string.Empty;
                }

                logo1.sprite = Core.main.gameData.GetLogoById(model.opponent.logo);
                logo1.SetNativeSize();
                logo2.sprite = Core.main.gameData.GetLogoById(player.LogoId);
                logo2.SetNativeSize();
            }
        }
    }
}
