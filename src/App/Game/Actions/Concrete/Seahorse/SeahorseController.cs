/*
 * Seahorse sensor that restarts its child particle system whenever the first flow element's hit
 * animation reaches frame 3.
 */
using UnityEngine;

using App.Game.Actions.Sensors;

using IxneTro;

namespace App.Game.Actions.Concrete.Seahorse
{
	public class SeahorseController : SensorController
	{
		private ParticleSystem m_ParticleSystem;
		
		public override void Awake()
		{
			base.Awake();
			
			this.m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
		}
		
		public override void OnMeshAnimatorFrame(MeshAnimator animator)
		{
			base.OnMeshAnimatorFrame(animator);
			/* rewind and play the particle system when the horse animation is at frame 3 */
			if ((animator == this.Flow.Elements[0].HitAnimator) &&
				(animator.CurrentFrame == 3) &&
				(this.m_ParticleSystem))
			{
				// Clearing between Stop and Play drops leftover particles, so each hit starts from
				// an empty system.
				this.m_ParticleSystem.Stop();
				this.m_ParticleSystem.Clear();
				this.m_ParticleSystem.Play();
			}
		}
	}
}
