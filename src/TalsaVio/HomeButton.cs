/*
 * The home button: hidden and untappable until Show, then seen and offered every touch before any
 * other observer. A tap, a touch that begins and ends on its collider as seen through the main
 * camera, calls Action.
 */
using PelneTra;
using UnityEngine;
using Touch = PelneTra.Touch;

namespace TalsaVio {
	public class HomeButton : MonoBehaviour, ISingleTouchObserver {
		public System.Action Action { get; set; }

		[System.NonSerialized]	private bool	m_Shown;
		[System.NonSerialized]	private Touch	m_Touch;

		private void Awake() {
			SetRenderersEnabled(false);
		}

		private void OnEnable() {
			if(this.m_Shown) {
				TouchDispatcher.Instance.Add(this, int.MaxValue, true);
			}
		}

		private void OnDisable() {
			if(this.m_Shown && TouchDispatcher.Instance) {
				TouchDispatcher.Instance.Remove(this);
			}
		}

		public void Show() {
			if(this.m_Shown) {
				return;
			}
			this.m_Shown	= true;
			SetRenderersEnabled(true);
			if(this.enabled && this.gameObject.activeInHierarchy) {
				TouchDispatcher.Instance.Add(this, int.MaxValue, true);
			}
		}

		public bool OnTouchBegan(Touch touch) {
			if(this.m_Touch != null || !HitTest(touch.Position)) {
				return false;
			}
			this.m_Touch	= touch;
			return true;
		}

		public void OnTouchMoved(Touch touch) {
		}

		public void OnTouchEnded(Touch touch) {
			if(this.m_Touch != touch) {
				return;
			}
			this.m_Touch	= null;
			if(HitTest(touch.Position) && this.Action != null) {
				this.Action();
			}
		}

		public void OnTouchCancelled(Touch touch) {
			if(this.m_Touch == touch) {
				this.m_Touch	= null;
			}
		}

		private bool HitTest(Vector2 position) {
			var _collider	= GetComponentInChildren<Collider>();
			var _camera		= Camera.main;
			if(_collider == null) {
				return false;
			}
			// The ray reaches past the far side of the collider's bounds.
			var _bounds		= _collider.bounds;
			var _distance	= (_bounds.center - _camera.transform.position).magnitude + _bounds.extents.magnitude;
			RaycastHit _hit;
			return _collider.Raycast(_camera.ScreenPointToRay(position), out _hit, _distance);
		}

		private void SetRenderersEnabled(bool enabled) {
			foreach(var _renderer in GetComponentsInChildren<Renderer>(true)) {
				_renderer.enabled	= enabled;
			}
		}
	}
}
