/*
 * Stand-in for Unity's BoxCollider: a box of the given size about the object's origin, in its local
 * space, carried into the world by its transform (position, rotation, scale).
 */
namespace UnityEngine {
	public class BoxCollider : Collider {
		private Vector3 m_Size = Vector3.one;

		public Vector3 size {
			set { m_Size = value; }
		}

		internal override Bounds GetWorldBounds() {
			return Geometry.WorldBounds(transform, new Bounds(Vector3.zero, m_Size));
		}

		// The slab test in local space, where the box is axis-aligned; the ray's parameter there is its
		// world distance, since the local direction is the image of the unit world direction.
		internal override bool RaycastShape(Ray ray, out float distance) {
			distance = 0f;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Vector3 max = m_Size * 0.5f;
			Vector3 min = -max;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)
				|| !Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit)
				|| !Slab(origin.z, direction.z, min.z, max.z, ref enter, ref exit)) {
				return false;
			}
			if (enter > exit || enter < 0f) {
				return false;
			}
			distance = enter;
			return true;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit) {
			if (direction == 0f) {
				return origin >= min && origin <= max;
			}
			float t0 = (min - origin) / direction;
			float t1 = (max - origin) / direction;
			if (t0 > t1) {
				float t = t0;
				t0 = t1;
				t1 = t;
			}
			if (t0 > enter) {
				enter = t0;
			}
			if (t1 < exit) {
				exit = t1;
			}
			return true;
		}
	}
}
