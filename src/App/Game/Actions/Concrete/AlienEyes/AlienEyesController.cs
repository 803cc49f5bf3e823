/*
 * A trap whose Hit animation, on reaching its last frame, reveals the tracking eyes and starts
 * their blink loop; other frame handling goes to the base trap.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.AlienEyes {
    public class AlienEyesController : TrapController {
        private MeshAnimator m_Animator;
		private MeshAnimator m_Animator2;
        private ParticleSystem m_ParticleSystem;
		private GameObject TrackingEyes;

        public override void Awake() {
            base.Awake();
            m_Animator = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<MeshAnimator>();
			TrackingEyes = GetComponent<Transform> ().Find ("TrackingEyes").gameObject;
        }

        public override void OnMeshAnimatorFrame(MeshAnimator animator) {
            if(animator == m_Animator)
                if(animator.CurrentFrame == animator.LastFrame)
				{
					// Activating the object also lets its Start run before tracking begins.
					TrackingEyes.SetActive (true);
					TrackingEyes.GetComponent<AlienEyesTracking>().StartBlinking();
				}
            // Runs for every animator, including Hit, after the check.
            base.OnMeshAnimatorFrame(animator);
        }
    }
}
