/*
 * Reads the mouse as one finger each Update and hands its touch to the observers. A touch that
 * begins is offered from the highest priority down (equal priorities in the order they were
 * added); every observer that claims it receives the rest of it, and a claiming observer that
 * swallows touches ends the offer. The single instance is made on first use and kept across scene
 * loads. Disabled, it dispatches nothing, and a touch in progress is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelneTra {
	public class TouchDispatcher : MonoBehaviour {
		private class Handler {
			public ISingleTouchObserver	Observer;
			public int					Priority;
			public bool					SwallowsTouches;
		}

		private static TouchDispatcher	s_Instance;

		private List<Handler>				m_Handlers	= new List<Handler>();
		private List<ISingleTouchObserver>	m_Claimants	= new List<ISingleTouchObserver>();
		private Touch						m_Touch;

		public static TouchDispatcher Instance {
			get {
				// Made again when the previous one was destroyed.
				if(s_Instance == null) {
					var _gameObject	= new GameObject("TouchDispatcher");
					s_Instance		= _gameObject.AddComponent<TouchDispatcher>();
					DontDestroyOnLoad(_gameObject);
				}
				return s_Instance;
			}
		}

		public void Add(ISingleTouchObserver observer, int priority, bool swallowsTouches) {
			// Placed after every handler of the same or a higher priority.
			var _index	= 0;
			while(_index < this.m_Handlers.Count && this.m_Handlers[_index].Priority >= priority) {
				_index++;
			}
			this.m_Handlers.Insert(_index, new Handler { Observer = observer, Priority = priority, SwallowsTouches = swallowsTouches });
		}

		public void Remove(ISingleTouchObserver observer) {
			this.m_Handlers.RemoveAll(_h => _h.Observer == observer);
			this.m_Claimants.Remove(observer);
		}

		private void Update() {
			if(Input.GetMouseButtonDown(0)) {
				Began(Input.mousePosition);
			} else if(this.m_Touch != null && Input.GetMouseButton(0) && (Vector2)Input.mousePosition != this.m_Touch.Position) {
				Moved(Input.mousePosition);
			}
			if(this.m_Touch != null && Input.GetMouseButtonUp(0)) {
				Ended(Input.mousePosition, TouchPhase.Ended);
			}
		}

		private void OnDisable() {
			if(this.m_Touch != null) {
				Ended(this.m_Touch.Position, TouchPhase.Canceled);
			}
		}

		private void Began(Vector2 position) {
			this.m_Touch	= new Touch(position);
			this.m_Claimants.Clear();
			// Walks a copy, so observers may add or remove during the offer; one removed on the way
			// is not offered the touch.
			foreach(var _handler in this.m_Handlers.ToArray()) {
				if(!this.m_Handlers.Contains(_handler)) {
					continue;
				}
				if(_handler.Observer.OnTouchBegan(this.m_Touch)) {
					this.m_Claimants.Add(_handler.Observer);
					if(_handler.SwallowsTouches) {
						break;
					}
				}
			}
		}

		private void Moved(Vector2 position) {
			this.m_Touch.Phase		= TouchPhase.Moved;
			this.m_Touch.Position	= position;
			var _touch	= this.m_Touch;
			foreach(var _observer in this.m_Claimants.ToArray()) {
				if(this.m_Claimants.Contains(_observer)) {
					_observer.OnTouchMoved(_touch);
				}
			}
		}

		private void Ended(Vector2 position, TouchPhase phase) {
			// The touch is over before anyone hears of it, so an observer that disables the
			// dispatcher from its handler does not cancel it a second time.
			var _touch		= this.m_Touch;
			var _claimants	= this.m_Claimants.ToArray();
			this.m_Touch	= null;
			this.m_Claimants.Clear();
			_touch.Phase	= phase;
			_touch.Position	= position;
			foreach(var _observer in _claimants) {
				if(!this.m_Handlers.Exists(_h => _h.Observer == _observer)) {
					continue;
				}
				if(phase == TouchPhase.Ended) {
					_observer.OnTouchEnded(_touch);
				} else {
					_observer.OnTouchCancelled(_touch);
				}
			}
		}
	}
}
