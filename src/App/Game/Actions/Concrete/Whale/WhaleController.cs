/*
 * A trap that restarts its "Blow" particle system when the hit animation under Flow/Element2
 * reaches frame 42, then passes every frame callback to the base trap.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Whale {
  public class WhaleController : TrapController {
    private MeshAnimator m_Animator;
    private ParticleSystem m_ParticleSystem;

    public override void Awake() {
      base.Awake();
      m_Animator = GetComponent<Transform>().Find("Flow/Element2/Hit").GetComponent<MeshAnimator>();
      m_ParticleSystem = GetComponent<Transform>().Find("Blow").GetComponent<ParticleSystem>();
    }

    public override void OnMeshAnimatorFrame(MeshAnimator animator) {
      if (animator == m_Animator && animator.CurrentFrame == 42) {
        // Stopping and clearing first makes a spout that is still playing restart from empty.
        m_ParticleSystem.Stop();
        m_ParticleSystem.Clear();
        m_ParticleSystem.Play();
      } base.OnMeshAnimatorFrame(animator);
    }
  }
}
