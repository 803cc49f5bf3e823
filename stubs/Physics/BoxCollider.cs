/*
 * Stand-in for Unity's BoxCollider: a box of the given center and size in the object's local space,
 * carried into the world by its transform (position, rotation, scale).
 */
namespace UnityEngine {
	public class BoxCollider : Collider {
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center {
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size {
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Bounds GetWorldBounds() {
			return Geometry.WorldBounds(transform, new Bounds(m_Center, m_Size));
		}

		// The slab test in local space, where the box is axis-aligned; the ray's parameter there is its
		// world distance, since the local direction is the image of the unit world direction.
		internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal) {
			distance = 0f;
			normal = Vector3.zero;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Vector3 min = m_Center - m_Size * 0.5f;
			Vector3 max = m_Center + m_Size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 enterNormal = Vector3.zero;
			if (!Slab(origin.x, direction.x, min.x, max.x, Vector3.right, ref enter, ref exit, ref enterNormal)
				|| !Slab(origin.y, direction.y, min.y, max.y, Vector3.up, ref enter, ref exit, ref enterNormal)
				|| !Slab(origin.z, direction.z, min.z, max.z, Vector3.forward, ref enter, ref exit, ref enterNormal)) {
				return false;
			}
			if (enter > exit || enter < 0f) {
				return false;
			}
			distance = enter;
			normal = (transform.rotation * enterNormal).normalized;
			return true;
		}

		private static bool Slab(float origin, float direction, float min, float max, Vector3 axis, ref float enter, ref float exit, ref Vector3 enterNormal) {
			if (direction == 0f) {
				return origin >= min && origin <= max;
			}
			float t0 = (min - origin) / direction;
			float t1 = (max - origin) / direction;
			Vector3 normal = -axis;
			if (t0 > t1) {
				float t = t0;
				t0 = t1;
				t1 = t;
				normal = axis;
			}
			if (t0 > enter) {
				enter = t0;
				enterNormal = normal;
			}
			if (t1 < exit) {
				exit = t1;
			}
			return true;
		}
	}
}
