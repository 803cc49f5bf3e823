/*
 * A lighthouse trap that switches its child beam on and off at set frames of two flow elements'
 * hit animations. Its idle animation reuses the current element's done clip.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Lighthouse {
    // From TrapController:
    // Start() {}
    // Snap() {}
    // Trap() {}

    public class LighthouseController : TrapController {
        private MeshAnimator m_TurnOnHitAnimator;
        private MeshAnimator m_TurnOffHitAnimator;

        #region Overrides
        public override void Awake () {
            base.Awake ();
            m_TurnOnHitAnimator = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<MeshAnimator> ();
            m_TurnOffHitAnimator = GetComponent<Transform>().Find("Flow/Element2/Hit").GetComponent<MeshAnimator> ();
        }
        #endregion

        #region Overrides
        public override void Idle() {
            if (IdleAnimator && Flow.Current) {
                // Idle plays the current flow element's done clip rather than a clip of its own.
                IdleAnimator.Animation = Flow.Current.DoneAnimator.Animation;
            }

            base.Idle();
        }

        public override void OnMeshAnimatorFrame (MeshAnimator animator) {
            // Two independent checks: frame 61 of Element1's hit turns the beam on, and frame 36
            // of Element2's hit turns it off. The beam reacts on its next Update.
            if (animator == m_TurnOnHitAnimator && animator.CurrentFrame == 61) {
                GetComponentInChildren <BeamController> ().TurnOn ();
            } if (animator == m_TurnOffHitAnimator && animator.CurrentFrame == 36) {
                GetComponentInChildren <BeamController> ().TurnOff ();
            }
            base.OnMeshAnimatorFrame (animator);
        }
        #endregion
    }
}
