/*
 * Adds a satellite dish wobble to a trap. Once the trap is done and its flow's current element is
 * the first one, a coroutine replays the dish's mesh animation every few seconds, and triggering
 * the trap stops it. FastForwardDone reaches the same done state without playing through, by
 * jumping the done animations to their last frame.
 */
using System.Collections;
using IxneTro;
using UnityEngine;
using App.Game.Actions.Traps;

namespace App.Game.Actions.Concrete.DogHouse {
    // From TrapController:
    // Start()
    // Snap()
    // Trap()

    public class DogHouseController : TrapController {
        private IxneTro.MeshAnimator SatelliteDish { get; set; }
        /// <summary>
        /// Loops until it is stopped by name. Random.Range with int arguments excludes the upper
        /// bound, so each wait is 3, 4 or 5 seconds. A replay starts only if the previous one has
        /// ended.
        /// </summary>
        private IEnumerator BounceSatelliteDish() {
            while (true) {
                if (SatelliteDish.IsPlaying)
                    yield return new WaitForSeconds(Random.Range(3, 6));
                else {
                    SatelliteDish.Play(0);
                    yield return new WaitForSeconds(Random.Range(3, 6));
                }
            }
        }
        public override void Start() {
            base.Start();
            // Start must run before Done or FastForwardDone start the coroutine, because the loop
            // reads this animator.
            SatelliteDish = GetComponent<Transform>().Find("SatelliteDish").GetComponent<IxneTro.MeshAnimator>();
        }
        public override void Done() {
            base.Done();
            // The coroutine is started by name, so stopping it by the same string clears any
            // earlier loop before a new one starts. At most one loop runs.
            StopCoroutine("BounceSatelliteDish");
            if (Flow.Current == Flow.Elements[0]) {
                StartCoroutine("BounceSatelliteDish");
            }
        }
        public override void Trap() {
            base.Trap();
            StopCoroutine("BounceSatelliteDish");
        }
        public void FastForwardDone() {
            State = TrapState.Done;
            FastForwardDoneAnimation();
            StopCoroutine("BounceSatelliteDish");
            if (Flow.Current == Flow.Elements[0]) {
                StartCoroutine("BounceSatelliteDish");
            }
        }
        /// <summary>
        /// Activates the current element's done key and stops each animator at its LastIndex, so
        /// the trap looks finished without playing the animation. When the done animator is
        /// disabled it only logs and carries on.
        /// </summary>
        protected void FastForwardDoneAnimation() {
            if (MeshSet == null) {
                return;
            }
            if (Flow.Current == null || Flow.Current.DoneAnimator == null) {
                return;
            }
            if (Flow.Current.DoneAnimator.enabled == false) {
                Debug.Log(string.Format("{0}: Done animator is disabled", name));
            }
            MeshSet.Activate(Flow.Current.DoneKey, (element) => {
                if (element.Animator) {
                    element.Animator.Stop(element.Animator.LastIndex);
                }
            });
        }
    }
}
