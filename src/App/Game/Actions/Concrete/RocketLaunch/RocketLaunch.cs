/*
 * A rocket launch trap that sets the linked spaceship to its Launch state at frame 50 of the first
 * flow element's hit animation.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.RocketLaunch {
    // From TrapControler:
    // Start() {}
    // Snap() {}
    // Trap() {}

    public class RocketLaunch : TrapController {
        private MeshAnimator m_Animator;
        private ParticleSystem m_ParticleSystem;
        /// <summary>
        /// Not looked up in Awake, so it must be assigned from outside before frame 50 plays.
        /// </summary>
        public SpaceShipController m_SpaceShipController; 

        #region Overrides
        public override void Awake () {
            base.Awake ();
            m_Animator = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<MeshAnimator> ();
        }
        
        public override void OnMeshAnimatorFrame (MeshAnimator animator) {
            if (animator == m_Animator && animator.CurrentFrame == 50) {
                m_SpaceShipController.State = SpaceShipState.Launch;
            }
            base.OnMeshAnimatorFrame (animator);
        }
        #endregion
        
        /// <summary>
        /// True only while the loader reports the trap as not visible.
        /// </summary>
        public bool IsAllowedToResetRocket {
            get { return Loader.IsVisible == false; }
        }
    }
}
