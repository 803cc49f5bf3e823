/*
 * Stand-in for Unity's Component and Behaviour: a part of a GameObject, with the component look-ups
 * (on the object, its children and its parents) and, for a Behaviour, the enabled flag that sends
 * OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject {
			get { return m_GameObject; }
		}

		public Transform transform {
			get { return m_GameObject.transform; }
		}

		public override string name {
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		/// <summary>
		/// In this stub a component's tag can only be read; Unity's Component.tag can also be set.
		/// </summary>
		public string tag {
			get { return m_GameObject.tag; }
		}

		public T GetComponent<T>() {
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>() {
			return (T) (object) GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return (T) (object) GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive) {
			var found = new List<Component>();
			Collect(transform, type, includeInactive, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<Component>();
			Collect(transform, typeof(T), includeInactive, found, false);
			return found.ConvertAll(c => (T) (object) c).ToArray();
		}

		public T GetComponentInParent<T>() {
			return (T) (object) GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type) {
			for (Transform current = transform; current != null; current = current.m_Parent) {
				if (current.m_GameObject.activeInHierarchy) {
					Component component = current.m_GameObject.GetComponent(type);
					if (component != null) {
						return component;
					}
				}
			}
			return null;
		}

		// Depth first, this object first; inactive objects (and their children) only when asked for.
		private static bool Collect(Transform node, Type type, bool includeInactive, List<Component> found, bool firstOnly) {
			if (!includeInactive && !node.m_GameObject.activeInHierarchy) {
				return false;
			}
			foreach (Component component in node.m_GameObject.m_Components) {
				if (type.IsInstanceOfType(component) && !component.m_Destroyed) {
					found.Add(component);
					if (firstOnly) {
						return true;
					}
				}
			}
			foreach (Transform child in node.m_Children.ToArray()) {
				if (Collect(child, type, includeInactive, found, firstOnly)) {
					return true;
				}
			}
			return false;
		}
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) {
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour && gameObject.activeInHierarchy) {
					var behaviour = (MonoBehaviour) this;
					if (value) {
						Host.Enable(behaviour);
					} else {
						Host.Disable(behaviour);
					}
				}
			}
		}
	}
}
