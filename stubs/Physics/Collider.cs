/*
 * Stand-in for Unity's Collider: the base of the shapes. It can be turned off (enabled) or made a
 * trigger; bounds is its shape's world box and Raycast tests a ray against the shape alone. The
 * shapes (BoxCollider, SphereCollider) say how; the physics step (Physics.Simulate) reads them.
 */
namespace UnityEngine {
	public class Collider : Component {
		private bool m_Enabled = true;
		private bool m_IsTrigger;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger {
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		// The world-space axis-aligned box around the shape.
		public Bounds bounds {
			get { return GetWorldBounds(); }
		}

		// Unity does not hit a shape from a ray that starts inside it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float distance;
			return RaycastShape(ray, out distance) && distance <= maxDistance;
		}

		// The Rigidbody on this object or the nearest one up the hierarchy, as Unity attaches it.
		internal Rigidbody attachedRigidbody {
			get { return GetComponentInParent<Rigidbody>(); }
		}

		internal virtual Bounds GetWorldBounds() {
			return new Bounds(transform.position, Vector3.zero);
		}

		internal virtual bool RaycastShape(Ray ray, out float distance) {
			distance = 0f;
			return false;
		}
	}
}
