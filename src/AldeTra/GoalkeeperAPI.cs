/*
 * Forwards keeper update requests by id to Core.main.moss, handing over the stored player's
 * UpdateKeeperCallback.
 */
using UnityEngine;

namespace AldeTra
{
    public class GoalkeeperAPI
    {
        private PlayerController _player;

        public GoalkeeperAPI(PlayerController player)
        {
            _player = player;
        }

        public void UpdateMyGoalkeeeper(int idKeeper)
        {
            // A null player here makes building the callback throw.
            Core.main.moss.KeeperUpdate(idKeeper, _player.UpdateKeeperCallback);
        }
    }
}
