/*
 * Two-element trap. When element 1's hit animation ends, a roasting marshmallow appears, and
 * Update blends its material through MarshMellowColors over m_RoastDuration seconds. At the last
 * color the fire starts and the done animator plays a fire reaction; after that plus half a
 * second, the flow advances and Trap runs again. Element 2's hit tosses the marshmallow and then
 * resets its color. Between reactions the done animator blinks or licks its lips at random.
 */
using UnityEngine;

using App.Game.Actions.Traps;

using IxneTro;

namespace App.Game.Actions.Concrete.SunMarshmellow
{
	public class SunMarshmellow : TrapController
	{
		/// <summary>
		/// Unknown stops the fire. Start is a one-frame request that Update turns into Roasting.
		/// Complete keeps the fire going and waits to advance the flow.
		/// </summary>
		protected enum RoastState
		{
			Unknown,
			Start,
			Roasting,
			Complete
		}
		
		/// <summary>
		/// Total seconds across all colors, split evenly over the gaps between them.
		/// </summary>
		public int m_RoastDuration = 10;
		
		public MeshAnimationAsset HarveyBlinkAsset;
		
		public MeshAnimationAsset HarveyLickLipsAsset;
		
		public MeshAnimationAsset HarveyFireReactionAsset;
		
		public Color[] MarshMellowColors;
		
		protected MeshAnimator m_Element1HitAnimator;
		
		protected MeshAnimator m_Element2HitAnimator;
		
		protected MeshAnimator m_HarveyAnimator;
		
		protected ParticleSystem m_Fire;
		
		protected MeshAnimator m_MarshmellowToss;
		
		protected MeshAnimator m_MarshmellowRoasting;
		
		protected int m_RoastIndex;
		
		protected MeshRenderer m_RoastRenderer;
		
		protected RoastState m_RoastState;
		
		protected float m_RoastTimestamp;
		
		protected bool StopIdleBehavior = false;
		
		protected Material m_MarshmellowMaterial;
		
		public override void Awake()
		{
			base.Awake();
			
			m_Element1HitAnimator = GetComponent<Transform>().Find("Flow/Element1/Hit/").GetComponent<MeshAnimator>();
			m_HarveyAnimator = GetComponent<Transform>().Find("Flow/Element1/Done/").GetComponent<MeshAnimator>();
			m_Element2HitAnimator = GetComponent<Transform>().Find("Flow/Element2/Hit/").GetComponent<MeshAnimator>();
			
			m_Fire = GetComponent<Transform>().Find("Fire").GetComponent<ParticleSystem>();
			
			m_MarshmellowToss = GetComponent<Transform>().Find("MarshmellowToss").GetComponent<MeshAnimator>();
			
			m_MarshmellowRoasting = GetComponent<Transform>().Find("MarshmellowRoasting").GetComponent<MeshAnimator>();
			
			m_RoastRenderer = m_MarshmellowRoasting.GetComponent<MeshRenderer>();
			
			// Renderer.material creates an instance. It is set white and shared by both
			// marshmallow renderers so they always show the same color, and OnDestroy frees it.
			this.m_MarshmellowMaterial = this.m_RoastRenderer.material;
			this.m_MarshmellowMaterial.color = Color.white;
			
			m_MarshmellowRoasting.GetComponent<MeshRenderer>().sharedMaterial = this.m_MarshmellowMaterial;
			m_MarshmellowToss.GetComponent<MeshRenderer>().sharedMaterial = this.m_MarshmellowMaterial;
		}
		
		public void OnDestroy()
		{
			if (this.m_MarshmellowMaterial != null)
			{
				GameObject.Destroy(this.m_MarshmellowMaterial);
				this.m_MarshmellowMaterial = null;
			}
		}
		
		public override void ReleaseEarly()
		{
			m_MarshmellowRoasting.Stop(0);
			m_MarshmellowRoasting.gameObject.SetActive(false);
			
			// Unknown makes the next Update stop the fire and its sound.
			m_RoastState = RoastState.Unknown;
			
			m_MarshmellowToss.Stop(0);
			m_MarshmellowToss.gameObject.SetActive(false);
			
			base.ReleaseEarly();
		}
		
		public override void OnMeshAnimatorFrame(MeshAnimator animator)
		{
			if ((animator == m_Element1HitAnimator) && (animator.CurrentFrame == animator.LastFrame))
			{
				m_MarshmellowRoasting.gameObject.SetActive(true);
				
				m_RoastState = RoastState.Start;
				// Clears the flag the fire reaction set and starts one idle right away, which
				// restarts the idle cycle.
				StopIdleBehavior = false;
				
				RandomizeHarveysBehaviour();
			}
			
			if ((animator == m_Element2HitAnimator) && (animator.CurrentFrame == 4))
			{
				// Frame 4 swaps the roasting marshmallow for the toss animation and ends any
				// roast.
				m_RoastState = RoastState.Unknown;
				
				m_MarshmellowRoasting.gameObject.SetActive(false);
				m_MarshmellowRoasting.Stop();
				
				m_MarshmellowToss.gameObject.SetActive(true);
				m_MarshmellowToss.Play();
			}
			
			if ((animator == m_Element2HitAnimator) && (animator.CurrentFrame == animator.LastFrame))
			{
				// The roast renderer's shared material is the instance both renderers use, so this
				// resets the color for the next roast.
				m_RoastRenderer.sharedMaterial.color = MarshMellowColors[0];
				
				m_MarshmellowToss.gameObject.SetActive(false);
				m_MarshmellowToss.Stop(0);
			}
			
			base.OnMeshAnimatorFrame(animator);
		}
		
		public override void OnMeshAnimatorStop(MeshAnimator animator)
		{
			if ((animator == m_HarveyAnimator) && !StopIdleBehavior)
			{
				// Each stop of the done animator schedules another random idle 0.5 to 2 seconds
				// later. StopIdleBehavior holds this off during the fire reaction.
				Invoke("RandomizeHarveysBehaviour", Random.Range(0.5f, 2f));
			}
			
			base.OnMeshAnimatorStop(animator);
		}
		
		public override void Update()
		{
			base.Update();
			
			if (m_RoastState == RoastState.Start)
			{
				m_RoastIndex = 0;
				
				m_RoastTimestamp = Time.time;
				
				m_RoastState = RoastState.Roasting;
			}
			
			if (m_RoastState == RoastState.Roasting)
			{
				float elapsedTime = Time.time - m_RoastTimestamp;
				
				// Seconds per color step: 10 seconds over 6 colors gives 2 seconds each.
				float changeDuration = (float) m_RoastDuration / Mathf.Max((MarshMellowColors.Length - 1), 1);
				
				float delta = Mathf.Clamp(elapsedTime / changeDuration, 0f, 1f);
				
				m_RoastRenderer.sharedMaterial.color = Color.Lerp(MarshMellowColors[m_RoastIndex], MarshMellowColors[m_RoastIndex + 1], delta);
				
				if (delta == 1f)
				{
					// Steps through the pairs up to index Length-2. With 4 colors that is 0–1,
					// 1–2, 2–3, then Complete with a fresh timestamp that times the reaction.
					if (m_RoastIndex < MarshMellowColors.Length - 2)
					{
						m_RoastIndex++;
						m_RoastTimestamp = Time.time;
					}
					else
					{
						m_RoastTimestamp = Time.time;
						m_RoastState = RoastState.Complete;	
					}
				}
			}
			
			if (m_RoastState == RoastState.Complete)
			{
				// The not-playing test makes fire, sound and reaction start once.
				if ((m_Fire != null) && !m_Fire.isPlaying)
				{
					m_Fire.Play();
					
					m_Fire.GetComponent<AudioSource>().Play();
					StopIdleBehavior = true;
					HarveyFireReaction();
				}
				
				// Waits for the reaction's length plus 0.5 seconds. With no next element the state
				// stays Complete.
				if (((Time.time - m_RoastTimestamp) > (HarveyFireReactionAsset.Duration + 0.5f)) && (Flow.Next != null))
				{
					Flow.Advance();
					Trap();
				}
			}
			
			if (m_RoastState == RoastState.Unknown)
			{
				// The isStopped check avoids stopping the fire every frame.
				if ((m_Fire != null) && !m_Fire.isStopped)
				{
					m_Fire.Stop();
					m_Fire.GetComponent<AudioSource>().Stop();
				}
			}
		}
		
		protected void RandomizeHarveysBehaviour()
		{
			// Random.Range(0, 2) yields 0 or 1, an even pick between the two idles.
			if (Random.Range(0, 2) == 0)
			{
				HarveyLickLips();
			}
			else
			{
				HarveyBlink();
			}
		}
		
		protected void HarveyBlink()
		{
			m_HarveyAnimator.Animation = this.HarveyBlinkAsset;
			m_HarveyAnimator.Jump(0);
			m_HarveyAnimator.Play();
		}
		
		protected void HarveyLickLips()
		{
			m_HarveyAnimator.Animation = this.HarveyLickLipsAsset;
			m_HarveyAnimator.Jump(0);
			m_HarveyAnimator.Play();
		}
		
		protected void HarveyFireReaction()
		{
			// Stopping first lets the reaction replace whatever idle is playing.
			this.m_HarveyAnimator.Stop();
			
			this.m_HarveyAnimator.Animation = this.HarveyFireReactionAsset;
			this.m_HarveyAnimator.Jump(0);
			this.m_HarveyAnimator.Play();
		}
	}
}
