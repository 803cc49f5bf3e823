/*
 * Stand-in for Unity's GameObject: a named, tagged node that owns a Transform and components.
 * AddComponent honours [RequireComponent] and, on an object active in the hierarchy, sends Awake and
 * OnEnable at once; SetActive sends Awake, OnEnable and OnDisable down the tree as Unity does.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		private readonly Transform m_Transform;

		/// <summary>
		/// This stub takes any tag string and any layer number, unlike Unity, which throws on a tag
		/// that is not defined in the project and rejects a layer outside 0 to 31.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public Transform transform {
			get { return m_Transform; }
		}

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Host.Register(this);
		}

		public bool activeSelf {
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				if (m_Destroyed || !m_ActiveSelf) {
					return false;
				}
				Transform parent = m_Transform.m_Parent;
				return parent == null ? !m_IsAsset : parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) {
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) {
				if (value) {
					Host.Activate(this);
				} else {
					Host.Deactivate(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null) {
					AddComponent(require.m_Type0);
				}
			}
			var component = (Component) Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			if (component is MonoBehaviour && activeInHierarchy) {
				Host.Awaken((MonoBehaviour) component);
			}
			return component;
		}

		public T GetComponent<T>() {
			return (T) (object) GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component component in m_Components) {
				if (type.IsInstanceOfType(component) && !component.m_Destroyed) {
					return component;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return m_Transform.GetComponentsInChildren<T>(includeInactive);
		}

		public static GameObject Find(string name) {
			foreach (GameObject gameObject in Host.Objects()) {
				if (gameObject.name == name && gameObject.activeInHierarchy) {
					return gameObject;
				}
			}
			return null;
		}

		// Sends a message by name to every script of this object, as the engine sends its messages.
		internal void SendMessageToScripts(string methodName, object argument) {
			foreach (Component component in m_Components.ToArray()) {
				if (component is MonoBehaviour && !component.m_Destroyed) {
					Host.Call((MonoBehaviour) component, methodName, argument);
				}
			}
		}

		internal override void DestroyNow() {
			base.DestroyNow();
			foreach (Component component in m_Components) {
				component.m_Destroyed = true;
			}
		}
	}
}
