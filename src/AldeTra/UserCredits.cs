/*
 * Keeps a credits label in step with the player. OnEnable subscribes to OnUserDataUpdated and
 * refreshes at once, and OnDisable unsubscribes. Every update passes the player's current Credits
 * to the base UpdateText.
 */
using UnityEngine;

namespace AldeTra
{
    public class UserCredits : CreditsText
    {
        private PlayerController _player;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Without Core nothing is subscribed, and OnDisable then finds no player to
            // unsubscribe from.
            if (!Core.IsSet)
            {
                return;
            }

            if (!_player)
            {
                _player = Core.main.player;
            }

            _player.OnUserDataUpdated += UpdateData;
            UpdateData(true);
        }

        void OnDisable()
        {
            if (_player)
            {
                _player.OnUserDataUpdated -= UpdateData;
            }
        }

        void ForceUpdateCredits()
        {
            // Requests credits from the server when they are missing or not above zero, then
            // redraws with the current value.
            if (_player.Credits == null || _player.Credits != null && !(_player.Credits > 0))
            {
                Core.main.moss.GetUserCredits(Core.main.player.GetCredits_callback);
            }

            UpdateData(true);
        }

        private void UpdateData(bool success)
        {
            // A failed update still redraws with the cached credits.
            if (!success)
            {
                Log.doLog("Error!");
            }

            UpdateText(_player.Credits);
        }
    }
}
