/*
 * Stand-in for Unity's Rigidbody: a body that the physics step (Physics.Simulate) moves each fixed
 * step when it is not kinematic: gravity when useGravity, the forces and torques added since the last
 * step, drag, the constraints, then its transform by the velocities. No collision response. The
 * inertia is taken as the mass (no shape), and MovePosition moves the transform at once.
 */
using System;

namespace UnityEngine {
	public enum CollisionDetectionMode {
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}

	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64
	}

	public enum RigidbodyInterpolation {
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Rigidbody : Component {
		private float m_Mass = 1f;
		private float m_Drag;
		private float m_AngularDrag = 0.05f;
		private bool m_UseGravity = true;
		private bool m_IsKinematic;
		private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
		private RigidbodyInterpolation m_Interpolation = RigidbodyInterpolation.None;
		private CollisionDetectionMode m_CollisionDetectionMode = CollisionDetectionMode.Discrete;
		[NonSerialized] private Vector3 m_Velocity;
		[NonSerialized] private Vector3 m_AngularVelocity;
		[NonSerialized] private Vector3 m_Force;
		[NonSerialized] private Vector3 m_Torque;

		public Vector3 velocity {
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public float mass {
			get { return m_Mass; }
			set { m_Mass = value; }
		}

		public float drag {
			get { return m_Drag; }
			set { m_Drag = value; }
		}

		public float angularDrag {
			get { return m_AngularDrag; }
			set { m_AngularDrag = value; }
		}

		public bool useGravity {
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		public bool isKinematic {
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public RigidbodyConstraints constraints {
			get { return m_Constraints; }
			set { m_Constraints = value; }
		}

		public RigidbodyInterpolation interpolation {
			get { return m_Interpolation; }
			set { m_Interpolation = value; }
		}

		public CollisionDetectionMode collisionDetectionMode {
			get { return m_CollisionDetectionMode; }
			set { m_CollisionDetectionMode = value; }
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}

		// A continuous force in world space, applied over the next fixed step.
		public void AddForce(Vector3 force) {
			m_Force += force;
		}

		// A continuous force in the body's local space.
		public void AddRelativeForce(Vector3 force) {
			m_Force += transform.rotation * force;
		}

		// A continuous torque in world space; the angular velocity is in radians per second.
		public void AddTorque(Vector3 torque) {
			m_Torque += torque;
		}

		// One fixed step of semi-implicit Euler integration.
		internal void Integrate(float dt) {
			if (m_IsKinematic) {
				m_Force = m_Torque = Vector3.zero;
				return;
			}
			Vector3 acceleration = m_Force / m_Mass;
			if (m_UseGravity) {
				acceleration += Physics.gravity;
			}
			m_Velocity += acceleration * dt;
			m_Velocity *= Mathf.Max(0f, 1f - m_Drag * dt);
			m_Velocity = Freeze(m_Velocity, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
			m_AngularVelocity += m_Torque / m_Mass * dt;
			m_AngularVelocity *= Mathf.Max(0f, 1f - m_AngularDrag * dt);
			m_AngularVelocity = Freeze(m_AngularVelocity, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			m_Force = m_Torque = Vector3.zero;
			transform.position += m_Velocity * dt;
			float speed = m_AngularVelocity.magnitude;
			if (speed > 0f) {
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity) * transform.rotation;
			}
		}

		private Vector3 Freeze(Vector3 value, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z) {
			return new Vector3((m_Constraints & x) != 0 ? 0f : value.x, (m_Constraints & y) != 0 ? 0f : value.y, (m_Constraints & z) != 0 ? 0f : value.z);
		}
	}
}
