/*
 * Stand-in for Unity's SphereCollider: a sphere of the given radius about the object's origin, in its
 * local space; in the world its radius grows by the largest axis of the transform's scale, as in Unity.
 */
using System;

namespace UnityEngine {
	public class SphereCollider : Collider {
		private float m_Radius = 0.5f;

		public float radius {
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal override Bounds GetWorldBounds() {
			return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));
		}

		internal override bool RaycastShape(Ray ray, out float distance) {
			distance = 0f;
			Vector3 offset = ray.origin - WorldCenter;
			float radius = WorldRadius;
			float c = Vector3.Dot(offset, offset) - radius * radius;
			if (c <= 0f) {
				return false;
			}
			float b = Vector3.Dot(offset, ray.direction);
			float discriminant = b * b - c;
			if (b > 0f || discriminant < 0f) {
				return false;
			}
			distance = -b - MathF.Sqrt(discriminant);
			return true;
		}

		private Vector3 WorldCenter {
			get { return transform.position; }
		}

		private float WorldRadius {
			get {
				Vector3 scale = transform.lossyScale;
				return m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			}
		}
	}
}
