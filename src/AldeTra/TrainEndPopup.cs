/*
 * Shows the end-of-training summary: the round, goal, efficiency and sequence figures passed by
 * the caller, plus the player's overall training efficiency fetched from the training API. While
 * shown it listens to real-time messages. Restart disables all buttons and sends a training
 * request, and a TRAINING_STARTED message builds a new training GameModel and loads the Train
 * scene. Hide and OnDestroy remove the message subscription, and Exit clears the game model and
 * returns to Home on the training screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AldeTra
{

    public class TrainEndPopup : Popup
    {

        public Text roundText, goalsText, efficiencyText, totalEfficiencyText, bestSeqText, bestEverText;

        private EnableAllButtons _allButtons;
        private MossPQ _moss;

        [SerializeField]
        private int training_scored, training_total, training_sequence;

        private TrainingAPI _api;

        public void Show(int rounds, int goals, float efficiency, int sequence, int bestSequence)
        {
            // The API and the button helper are fetched once and reused on later shows.
            if (_api == null) _api = Core.main.API.training;

            gameObject.SetActive(true);
            base.Show("");

            //Get efficiency
            _api.GetTrainingUserStats(OnGetTrainingUser_callback);


            if (!_allButtons) _allButtons = GetComponent<EnableAllButtons>();
            destroyOnHide = false;

            roundText.text = rounds.ToString();
            goalsText.text = goals.ToString();
            // Shows N/A until OnGetTrainingUser_callback overwrites it.
            totalEfficiencyText.text = "N/A";
            // For example, an efficiency of 62.5 is shown as "62.50%".
            efficiencyText.text = string.Format("{0:0.00}%", efficiency);
            bestSeqText.text = sequence.ToString();
            bestEverText.text = bestSequence.ToString();


            GetComponent<Image>().enabled = true;

            if (!_moss) _moss = Core.main.moss;
            // This subscription is paired with the removal in Hide, which OnDestroy also calls.
            _moss.messageEvent += OnMessage;
        }


        private void OnGetTrainingUser_callback(TrainingStatsUserResponseVO response) {
            if (response.code == 0) {
                training_scored = response.data.training_scored;
                training_total = response.data.training_total;
                training_sequence = response.data.training_sequence;
                // For example, 30 scored out of 40 gives 75. If training_total is 0, the result is 0.
                Core.main.player.TrainEfficiency = training_total == 0 ? 0 : ((float)training_scored / training_total)*100;
            }

            // Runs on a non-zero response code too, showing the efficiency already stored on the
            // player.
            totalEfficiencyText.text = string.Format("{0:0.00}%", Core.main.player.TrainEfficiency);
        }

        public override void Hide()
        {
            base.Hide();

            if (_moss) _moss.messageEvent -= OnMessage;
        }

        private void OnDestroy()
        {
            Hide();
        }


        public void TrainExitClicked()
        {
            Core.main.gameModel = null;
            HomeController.forceJump = ScreenTypes.Training;
            SceneManager.LoadScene("Home");
        }
        public void RestartClicked()
        {
            // The buttons stay disabled while the request is pending; a TRAINING_STARTED message
            // then loads the Train scene.
            _allButtons.off();
            _moss.TrainingRequest();
            
        }

        /*****************
			Real time
		 *****************/

        private void OnMessage(string command, string message, Moss<PQMossUserVO>.User user)
        {
            // Every message is parsed as a MessageModel before the command is checked; only
            // TRAINING_STARTED acts, and other commands are ignored.
            var model = JsonUtility.FromJson<MossPQ.MessageModel>(message);
            switch (command)
            {
                case "TRAINING_STARTED":
                    // The new model carries the keeper id from the message and the player's
                    // stadium.
                    Core.main.gameModel = new GameModel() { id_keeper = model.id_keeper, type = "training", stadium = Core.main.player.Stadium };
                    SceneManager.LoadScene("Train");
                    break;
            }
        }
    }
}
