/*
 * Rocket that launches when State is set to Launch. It starts two smoke systems and then climbs
 * 0.03 units per frame through its Wrap. When the container's animator leaves the screen, the
 * container hides and the smoke stops. While hidden it keeps climbing until the smoke dies, after
 * which ResetRocket may return it to its start. While enabled it is registered for hard wraps,
 * which shift it by whole screen sizes.
 */
using UnityEngine;

namespace App.Game
{
	public class SpaceShipController : MonoBehaviour, IHardWrapObserver
	{
		public GameObject smoke;
		public GameObject smoke2;
		private Wrap Wrapper;
		private WrapController m_WrapController;
		public SpaceShipState State;
		private Vector3 m_InitialPosition;
		private Transform m_Container;
		private GameController m_GameController;
		
		private void Awake()
		{
			Wrapper = GetComponent<Wrap>();
			m_GameController = GetComponentInParent<GameController>();
			// Captured once here; ResetRocket writes it back through the Wrap.
			m_InitialPosition = GetComponent<Transform>().position;
			m_WrapController = m_GameController.WrapController;
			m_Container = GetComponent<Transform>().Find("Container");
			State = SpaceShipState.Unknown;
		}
		
		private void Update()
		{
			if (State == SpaceShipState.Launch)
			{
				smoke.GetComponent<ParticleSystem>().Play();
				smoke2.GetComponent<ParticleSystem>().Play();
				// Launch lasts one frame, so the smoke is started only once.
				State = SpaceShipState.Launched;
			}
			else if (State == SpaceShipState.Launched)
			{
				Wrapper.Position = new Vector3(Wrapper.Position.x, Wrapper.Position.y + 0.03f ,Wrapper.Position.z);
				// GetComponentInChildren checks this object first, so it returns Wrapper if
				// Wrapper exists.
				m_WrapController.WrapImmediate(GetComponentInChildren<Wrap>());
				if (!IsOnScreen)
				{
					HideRocket();
					TurnOffSmoke();
				}
			}
			else if (State == SpaceShipState.Hidden && SmokeIsAlive)
			{
				// The hidden ship keeps climbing while any smoke particle is alive.
				Wrapper.Position = new Vector3(Wrapper.Position.x, Wrapper.Position.y + 0.03f ,Wrapper.Position.z);
				m_WrapController.WrapImmediate(GetComponentInChildren<Wrap>());	
			}
		}
		
		private void HideRocket()
		{
			State = SpaceShipState.Hidden;
			m_Container.gameObject.SetActive(false);
		}
		
		public void TurnOffSmoke()
		{
			smoke.GetComponent<ParticleSystem>().Stop();
			smoke2.GetComponent<ParticleSystem>().Stop();
		}
		
		public bool IsOnScreen
		{
			get{ return Game.ScreenTest(this.m_GameController.CameraController.GetComponent<Camera>(), this.m_Container.GetComponent<IxneTro.MeshAnimator>());}
		}
		
		public bool IsAllowedToResetRocket
		{
			// True before any launch, or once hidden with no smoke left. ResetRocket itself does
			// not check this.
			get{ return State == SpaceShipState.Unknown || (State == SpaceShipState.Hidden && !SmokeIsAlive);}
		}
		
		public bool SmokeIsAlive
		{
			// IsAlive(false) ignores child particle systems.
			get{ return smoke.GetComponent<ParticleSystem>().IsAlive(false) || smoke2.GetComponent<ParticleSystem>().IsAlive(false);}
		}
		
		public void ResetRocket()
		{
			State = SpaceShipState.Unknown;
			GetComponent<Wrap>().Position = m_InitialPosition;
			m_WrapController.WrapImmediate(GetComponent<Wrap>());
			m_Container.gameObject.SetActive(true);
		}
		
		private void OnEnable()
		{
			// Awake runs before the first OnEnable, so the controller is already set here.
			if(m_GameController && m_GameController.WrapController)
			{
				m_GameController.WrapController.Add(this);
			}
		}
		
		private void OnDisable()
		{
			if(m_GameController && m_GameController.WrapController)
			{
				m_GameController.WrapController.Remove(this);
			}
		}
		
		public void OnHardWrap(int dx, int dy)
		{
			Vector3 position = Wrapper.Position;
			// Shifts by whole screen sizes, so dx = -1 moves left by Game.WidthInMeters, and then
			// reapplies the wrap.
			position.x += Game.WidthInMeters * dx;
			position.y += Game.HeightInMeters * dy;
			
			Wrapper.Position = position;
			m_WrapController.WrapImmediate(Wrapper);
		}
	}
}
