/*
 * Counts player colliders reported by child PlayerTriggerAdaptor components and turns the raw
 * Unity trigger callbacks into edge events for an IPlayerTriggerDelegate. Enter fires only when
 * the count rises from zero and exit only when it falls back to zero, so several overlapping child
 * colliders act as one area. Stay is forwarded on every call for a player collider.
 */
using UnityEngine;

namespace App.Game.Triggers {

    public class PlayerTrigger : MonoBehaviour {
        #region Fields
        public IPlayerTriggerDelegate Delegate { get; set; }
        #endregion
        #region Properties
        public bool IsColliding { get { return IsCollidingCount > 0; } }
        public int IsCollidingCount { get; protected set; }
        #endregion
        #region Unity
        public void Awake() {
            IsCollidingCount = 0;
        }
        public void Start() {
            // Turns any box or sphere collider on this object into a trigger, so Unity reports
            // overlaps instead of resolving contacts.
            if (GetComponent<BoxCollider>()) GetComponent<BoxCollider>().isTrigger = true;
            if (GetComponent<SphereCollider>()) GetComponent<SphereCollider>().isTrigger = true;
        }
        #endregion
        #region Adaptor
        public void OnAdaptorEnter(PlayerTriggerAdaptor adaptor, Collider collider) {
            if (IsPlayer(collider)) {
                var wasColliding = IsColliding;
                IsCollidingCount++;
                var isColliding = IsColliding;
                if (!wasColliding && isColliding) {
                    if (Delegate != null) Delegate.OnPlayerEnter(this, collider);
                }
            }
        }
        public void OnAdaptorStay(PlayerTriggerAdaptor adaptor, Collider collider) {
            if (IsPlayer(collider)) {
                if (Delegate != null) Delegate.OnPlayerStay(this, collider);
            }
        }
        public void OnAdaptorExit(PlayerTriggerAdaptor adaptor, Collider collider) {
            if (IsPlayer(collider)) {
                var wasColliding = IsColliding;
                // Entering two child colliders and then leaving one takes the count from 2 to 1,
                // so IsColliding stays true and no exit is sent.
                IsCollidingCount--;
                var isColliding = IsColliding;
                if (wasColliding && !isColliding) {
                    if (Delegate != null) Delegate.OnPlayerExit(this, collider);
                }
            }
        }
        #endregion
        #region Functions
        public bool IsPlayer(Collider collider) {
            return collider.tag == "Player";
        }
        #endregion
    }
}
