/*
 * Forwards Unity trigger callbacks from this collider to the PlayerTrigger on this object or the
 * nearest one up the hierarchy, found once in Awake; if none is found, the callbacks are dropped.
 * Several adaptors under one PlayerTrigger share its single occupancy count.
 */
using UnityEngine;

namespace App.Game.Triggers {

    public class PlayerTriggerAdaptor : MonoBehaviour {
        #region Properties
        public PlayerTrigger PlayerTrigger { get; set; }
        #endregion
        #region Unity
        public void Awake() {
            PlayerTrigger = GetComponentInParent<PlayerTrigger>();
        }
        public void OnTriggerEnter(Collider collider) {
            if (PlayerTrigger != null) PlayerTrigger.OnAdaptorEnter(this, collider);
        }
        public void OnTriggerStay(Collider collider) {
            if (PlayerTrigger != null) PlayerTrigger.OnAdaptorStay(this, collider);
        }
        public void OnTriggerExit(Collider collider) {
            if (PlayerTrigger != null) PlayerTrigger.OnAdaptorExit(this, collider);
        }
        #endregion
    }
}
