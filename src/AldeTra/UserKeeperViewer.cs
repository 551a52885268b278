/*
 * Shows the local player's goalkeeper on the GKAction component on this object, using the keeper
 * type minus one, the keeper id and the equipment id. SetData runs at Start and again one second
 * later, and each call returns early while Core is not set.
 */
namespace AldeTra
{
    using UnityEngine;

    [RequireComponent(typeof(GKAction))]
    public class UserKeeperViewer : MonoBehaviour
    {
        GKAction _gk;
        void Start()
        {
            SetData();
            Invoke("SetData", 1f);
        }

        private void OnDestroy()
        {
            // Cancels the delayed SetData if the object goes first.
            CancelInvoke();
        }

        public void SetData()
        {
            // Returns without effect until Core is set; the call one second after Start tries
            // again.
            if (!Core.IsSet)
                return;

            if (!_gk)
                _gk = GetComponent<GKAction>();

            _gk.updateGK(Core.main.player.Keeper.id_type - 1, Core.main.player.Keeper.id, Core.main.player.GetEquipmentId(), false);
            _gk.standBy();
        }
    }
}
