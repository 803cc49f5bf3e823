/*
 * Each frame sets this animator's loop count to 0 while the parent condition is waiting until done
 * stops. Otherwise it restores the count read in Awake, and with no such parent it always keeps
 * that count.
 */
using App.Game.Actions.Traps.Conditions;

using IxneTro;

using UnityEngine;

namespace App.Game.Actions.Concrete.Teetertotter
{
	public class CheckDoneShouldStopLooping : MonoBehaviour
	{
		private MeshAnimator m_Animator;
		
		private IdleWhenLastElementNotVisibleCondition m_Condition;

		private int m_Loop;
		
		private void Awake()
		{
			m_Animator = GetComponent<MeshAnimator>();
			
			m_Loop = m_Animator.Loop;
			
			m_Condition = GetComponentInParent<IdleWhenLastElementNotVisibleCondition>();
		}
		
		private void Update()
		{
			if ((m_Condition != null) && m_Condition.IsWaitingUntilDoneStopped())
			{
				m_Animator.Loop = 0;
			}
			else
			{
				m_Animator.Loop = m_Loop;
			}
		}
	}
}
