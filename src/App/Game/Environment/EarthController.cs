/*
 * Advances a MeshAnimator as the earth leaves or enters view. EarthController jumps to the next
 * index when hidden, and EarthCycler jumps to frames 0, 1 and 2 in turn when shown.
 */
using UnityEngine;
using System;
using IxneTro;


namespace App.Game.Environment
{
	public class EarthController : MonoBehaviour
	{

		private MeshAnimator m_Animator;
		
		private void Start()
		{
			m_Animator = GetComponentInChildren<MeshAnimator>();
		}

		private void OnBecameInvisible()
		{
			m_Animator.Jump(m_Animator.CurrentIndex + 1);
		}

		

	}

}

public class EarthCycler : MonoBehaviour
{	
	private int Cycle;

	void OnBecameVisible() 
	{
		GetComponent<IxneTro.MeshAnimator>().Jump(Cycle);
		Cycle += 1;
		if(Cycle == 3) 	Cycle = 0;
	}
}
