/*
 * Callbacks raised by PlayerTrigger: enter and exit at the edges of player occupancy, and stay on
 * every forwarded stay.
 */
using UnityEngine;

namespace App.Game.Triggers {

    public interface IPlayerTriggerDelegate {
        void OnPlayerEnter(PlayerTrigger trigger, Collider collider);
        void OnPlayerStay(PlayerTrigger trigger, Collider collider);
        void OnPlayerExit(PlayerTrigger trigger, Collider collider);
    }
}
