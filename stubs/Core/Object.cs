/*
 * Stand-in for Unity's Object: the base of everything the engine owns. A destroyed object compares
 * equal to null and tests false, as in Unity. Destroy takes effect at the end of the frame (or after
 * a delay), Instantiate clones a GameObject tree with its components, and FindObjectOfType(s) looks
 * through the components of the GameObjects active in the world.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public static implicit operator bool(Object obj) {
			return !IsNull(obj);
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object && this == (Object) other || other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool IsNull(Object obj) {
			return ReferenceEquals(obj, null) || obj.m_Destroyed;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj)) {
				Host.ScheduleDestroy(obj, t);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
			if (gameObject != null) {
				gameObject.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T) Cloner.Clone(original, null, null);
		}

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T) FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject gameObject in Host.Objects()) {
				if (!gameObject.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(gameObject)) {
					found.Add(gameObject);
				}
				foreach (Component component in gameObject.m_Components) {
					if (type.IsInstanceOfType(component) && !component.m_Destroyed) {
						found.Add(component);
					}
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T) o);
		}

		// Called once when the object is destroyed for good.
		internal virtual void DestroyNow() {
			m_Destroyed = true;
		}
	}
}
