/*
 * Stand-in for Unity's Transform: position, rotation and scale, local to the parent and in the world,
 * the parent and its children (setting parent keeps the world pose), Find by "a/b" path, and the
 * point conversions the scripts use.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform() {
		}

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null) {
				parent.m_Children.Add(this);
			}
			if (worldPositionStays) {
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now) {
				if (now) {
					Host.Activate(gameObject);
				} else {
					Host.Deactivate(gameObject);
				}
			}
		}

		public Transform root {
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public Transform GetChild(int index) {
			// An index out of range throws the list's ArgumentOutOfRangeException here. Unity
			// throws its own exception for a child out of bounds.
			return m_Children[index];
		}

		public IEnumerator GetEnumerator() {
			return m_Children.ToArray().GetEnumerator();
		}

		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/', System.StringSplitOptions.RemoveEmptyEntries)) {
				Transform next = null;
				foreach (Transform child in current.m_Children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			// Multiplies the scales axis by axis and ignores rotation. Unity takes this from the
			// world matrix, so the two differ under a rotated parent with non-uniform scale.
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 point = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? point : m_Parent.TransformPoint(point);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 point = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			point = Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition);
			return new Vector3(Divide(point.x, m_LocalScale.x), Divide(point.y, m_LocalScale.y), Divide(point.z, m_LocalScale.z));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion rotation = Quaternion.AngleAxis(angle, axis);
			position = point + rotation * (position - point);
			this.rotation = rotation * this.rotation;
		}

		private static float Divide(float value, float scale) {
			return scale == 0f ? 0f : value / scale;
		}
	}
}
