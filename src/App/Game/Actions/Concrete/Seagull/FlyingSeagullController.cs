/*
 * Moves a detached copy of a seagull off screen. Start re-parents the object under the game
 * controller, copies the seagull's rotation, scales it by the pixel-to-meter ratio and adds a Wrap
 * that carries all movement. Each Update adds eased steps to the wrapped position and applies the
 * wrap at once. The object destroys itself when its animator fails the screen test.
 */
using UnityEngine;

namespace App.Game.Actions.Concrete.Seagull
{
	public class FlyingSeagullController : AbstractController
	{
		private Wrap m_Wrap;

		public int Direction
		{
			get;
			set;
		}
		
		protected float ElapsedTime
		{
			get;
			set;
		}
		
		public void Start()
		{
			SeagullController seagullController = GetComponentInParent<SeagullController>();
			
			this.ElapsedTime = 0f;
			
			Transform transform = GetComponent<Transform>();
			
			transform.parent = GameController.GetComponent<Transform>();
			transform.localEulerAngles = seagullController.GetComponent<Transform>().localEulerAngles;
			transform.localScale = new Vector3(Game.PixelsToMetersRatio, Game.PixelsToMetersRatio, Game.PixelsToMetersRatio);
			
			this.m_Wrap = this.gameObject.AddComponent<Wrap>();
			
			GetComponent<IxneTro.MeshAnimator>().Play();
			
			GetComponent<MeshRenderer>().enabled = true;
		}
		
		public void Update()
		{
			float t = this.ElapsedTime + Time.deltaTime;
			
			Vector3 delta = Vector3.zero;
			// The eased values are added every frame, so they act as per-frame speeds rather than
			// positions. The horizontal step ramps up to 5 pixels per frame over the first second.
			// The vertical step starts half a second later.
			delta.x = Ease(Mathf.Clamp(t, 0f, 1f), 0f, Game.PixelsToMeters(5f), 1f) * Direction;
			delta.y = Ease(Mathf.Clamp(t - 0.5f, 0f, 1f), 0f, Game.PixelsToMeters(1f), 1f);
			delta.z = 0f;
			
			Vector3 position = this.m_Wrap.Position;
			position.x += delta.x;
			position.y += delta.y;
			// Depth is set rather than added. Its input is capped at 5 while d is 10, so the value
			// stops at the curve's midpoint: z rises from 0 to 5 and then holds.
			position.z = Ease(Mathf.Clamp(t - 0.5f, 0f, 5f), 0f, 10f, 10f);
			
			this.m_Wrap.Position = position;
			
			this.GameController.WrapController.WrapImmediate(this.m_Wrap);
			
			this.ElapsedTime = t;
			
			if (!Game.ScreenTest(CameraController.GetComponent<Camera>(), GetComponent<IxneTro.MeshAnimator>()))
			{
				GameObject.Destroy(this.gameObject);
			}
		}
		
		/// <summary>
		/// Quadratic ease-in-out from b to b+c over duration d; the second half mirrors the first.
		/// For example, with d=1 and c=5, t=0.25 gives 0.625 and t=1 gives 5.
		/// </summary>
		protected float Ease(float t, float b, float c, float d)
		{
			t /= (d / 2f);
			
			if (t < 1f)
			{
				return c / 2f * t * t + b;
			}
			
			t -= 1f;
			
			return -c / 2f * (t * (t - 2f) - 1f) + b;
		}
	}
}
