/*
 * Stand-in for Unity's Physics: gravity, CheckSphere against the colliders' shapes, and the
 * fixed step the host calls (Simulate): it moves the rigidbodies, then compares every pair of
 * enabled colliders on active objects by their shapes (spheres, and boxes by their world boxes). As in Unity, a pair with a trigger
 * reports only when one of the two has a Rigidbody: OnTriggerEnter, OnTriggerStay and OnTriggerExit
 * (with the other collider) to both objects; two solid colliders report only when one has a
 * non-kinematic Rigidbody: OnCollisionEnter (with a Collision) to both when their contact begins.
 * No collision response. A pair whose collider is turned off, deactivated or destroyed is dropped
 * without an exit message, as Unity drops it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Physics {
		private static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
		private static HashSet<Pair> s_Triggers = new HashSet<Pair>();
		private static HashSet<Pair> s_Contacts = new HashSet<Pair>();

		public static Vector3 gravity { get; set; } = s_DefaultGravity;

		// Whether any collider on a layer in the mask (triggers too) meets the sphere.
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			foreach (Collider collider in Object.FindObjectsOfType<Collider>()) {
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) {
					continue;
				}
				if (Overlaps(true, new Bounds(position, Vector3.one * (radius * 2f)), collider is SphereCollider, collider.bounds)) {
					return true;
				}
			}
			return false;
		}

		// Spheres by their real shape (a sphere's world box is the cube around it), boxes by their world box.
		private static bool Overlaps(bool sphereA, Bounds boundsA, bool sphereB, Bounds boundsB) {
			if (sphereA && sphereB) {
				return (boundsA.center - boundsB.center).magnitude <= boundsA.extents.x + boundsB.extents.x;
			}
			if (sphereA || sphereB) {
				Bounds sphere = sphereA ? boundsA : boundsB, box = sphereA ? boundsB : boundsA;
				return (Geometry.ClosestPoint(box, sphere.center) - sphere.center).magnitude <= sphere.extents.x;
			}
			return boundsA.Intersects(boundsB);
		}

		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				body.Integrate(dt);
			}
			var colliders = new List<Collider>();
			var bounds = new List<Bounds>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>()) {
				if (collider.enabled) {
					colliders.Add(collider);
					bounds.Add(collider.bounds);
				}
			}
			var triggers = new HashSet<Pair>();
			var contacts = new HashSet<Pair>();
			var messages = new List<KeyValuePair<Pair, string>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (!Overlaps(colliders[i] is SphereCollider, bounds[i], colliders[j] is SphereCollider, bounds[j])) {
						continue;
					}
					var pair = new Pair(colliders[i], colliders[j]);
					Rigidbody a = pair.A.attachedRigidbody, b = pair.B.attachedRigidbody;
					if (a != null && a == b) {
						continue;
					}
					if (pair.A.isTrigger || pair.B.isTrigger) {
						if (a != null || b != null) {
							triggers.Add(pair);
							messages.Add(new KeyValuePair<Pair, string>(pair, s_Triggers.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
						}
					} else if (a != null && !a.isKinematic || b != null && !b.isKinematic) {
						contacts.Add(pair);
						if (!s_Contacts.Contains(pair)) {
							messages.Add(new KeyValuePair<Pair, string>(pair, "OnCollisionEnter"));
						}
					}
				}
			}
			foreach (Pair pair in s_Triggers) {
				if (!triggers.Contains(pair) && IsLive(pair.A) && IsLive(pair.B)) {
					messages.Add(new KeyValuePair<Pair, string>(pair, "OnTriggerExit"));
				}
			}
			s_Triggers = triggers;
			s_Contacts = contacts;
			foreach (KeyValuePair<Pair, string> message in messages) {
				Send(message.Value, message.Key.A, message.Key.B);
				Send(message.Value, message.Key.B, message.Key.A);
			}
		}

		internal static void ResetStatics() {
			gravity = s_DefaultGravity;
			s_Triggers = new HashSet<Pair>();
			s_Contacts = new HashSet<Pair>();
		}

		private static void Send(string methodName, Collider self, Collider other) {
			if (Object.IsNull(self) || Object.IsNull(other)) {
				return;
			}
			if (methodName == "OnCollisionEnter") {
				self.gameObject.SendMessageToScripts(methodName, new Collision(other, Velocity(other) - Velocity(self)));
			} else {
				self.gameObject.SendMessageToScripts(methodName, other);
			}
		}

		private static Vector3 Velocity(Collider collider) {
			Rigidbody body = collider.attachedRigidbody;
			return body != null ? body.velocity : Vector3.zero;
		}

		private static bool IsLive(Collider collider) {
			return !Object.IsNull(collider) && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		// Two colliders in either order, compared by reference (a destroyed Object equals null, and so
		// every other destroyed one).
		private struct Pair : System.IEquatable<Pair> {
			public readonly Collider A;
			public readonly Collider B;

			public Pair(Collider a, Collider b) {
				A = a;
				B = b;
			}

			public bool Equals(Pair other) {
				return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B)
					|| ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A);
			}

			public override bool Equals(object other) {
				return other is Pair && Equals((Pair) other);
			}

			public override int GetHashCode() {
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}
	}
}
