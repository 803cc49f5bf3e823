/*
 * Stand-in for Unity's Collision: what OnCollisionEnter receives, the other collider with its
 * transform, and the velocity of the other body relative to this one.
 */
namespace UnityEngine {
	public class Collision {
		internal Collision(Collider other, Vector3 relativeVelocity) {
			collider = other;
			this.relativeVelocity = relativeVelocity;
		}

		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }

		public Transform transform {
			get { return collider.transform; }
		}
	}
}
