/*
 * Trap that plays one of two idle animations on its Flow/Idle animator every 2 to 4 seconds. It
 * picks the first three times in four, and skips the play when the last frame callback saw a
 * playing animator.
 */
using System.Collections;

using App.Game.Actions.Traps;

using IxneTro;

using UnityEngine;

namespace App.Game.Actions.Concrete.SlobberyKiss
{
	public class SlobberyKissController : TrapController
	{
		public MeshAnimationAsset Idle1;
		
		public MeshAnimationAsset Idle2;
		
		private MeshAnimator m_Animator;
		
		private bool DontInterrupt = false;
		
		public override void Awake()
		{
			base.Awake();
			
			this.m_Animator = GetComponent<Transform>().Find("Flow/Idle").GetComponent<MeshAnimator>();
			
			// The integer overload of Random.Range returns 2, 3 or 4.
			StartCoroutine(SlobberyKissIdle(Random.Range(2, 5)));
		}
		
		public override void OnMeshAnimatorFrame(MeshAnimator animator)
		{
			if (animator.IsPlaying)
			{
				// The flag reflects only the most recent frame callback, from whichever animator
				// sent it.
				DontInterrupt = true;
			}
			else
			{
				DontInterrupt = false;
			}
			base.OnMeshAnimatorFrame(animator);
		}
	
		private IEnumerator SlobberyKissIdle(float WaitTime)
		{
			yield return new WaitForSeconds(WaitTime);
			
			// Random.Range(0, 4) yields 0 to 3, so Idle1 is chosen unless it rolls 3.
			if(Random.Range(0, 4) != 3 && !DontInterrupt)
			{
				m_Animator.Animation = this.Idle1;
				m_Animator.Play();
			}
			else if(!DontInterrupt)
			{
				m_Animator.Animation = this.Idle2;
				m_Animator.Play();
			}
			
			// Each run schedules the next, so the loop lasts as long as the behaviour.
			StartCoroutine(SlobberyKissIdle(Random.Range(2, 5)));
		}
	}
}
