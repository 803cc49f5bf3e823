/*
 * A party trap that fires two confetti particle systems at frame 56 of its first flow element's
 * hit animation. The animator and both particle systems are found by child path in Awake.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Party {
    public class PartyController : TrapController {
        private MeshAnimator m_Animator;
        private ParticleSystem m_ParticleSystem;
        private ParticleSystem m_ParticleSystem1;

        #region Overrides
        public override void Awake () {
            base.Awake ();
            m_Animator = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<MeshAnimator> ();
            m_ParticleSystem = GetComponent<Transform>().Find("Confetti").GetComponent <ParticleSystem> ();
            m_ParticleSystem1 = GetComponent<Transform>().Find("Confetti1").GetComponent <ParticleSystem> ();
        }

        public override void OnMeshAnimatorFrame (MeshAnimator animator) {
            if (animator == m_Animator && animator.CurrentFrame == 56) {
                // Stopping and clearing before Play restarts both bursts from empty, even if the
                // last confetti is still falling.
                m_ParticleSystem.Stop();
                m_ParticleSystem1.Stop();
                m_ParticleSystem.Clear();
                m_ParticleSystem1.Clear();
                m_ParticleSystem.Play ();
                m_ParticleSystem1.Play ();
            }
            base.OnMeshAnimatorFrame (animator);
        }
        #endregion
    }
}
