/*
 * Stand-in for Unity's Camera: nothing is drawn. A perspective projection from the camera's
 * transform (looking along its forward, +z) and its vertical fieldOfView over the pixel rect (the
 * screen, or the target texture when set): the point conversions and the view frustum that
 * Renderer.isVisible tests. Render sends OnPreRender, fills the target texture with the background
 * colour, then sends OnPostRender. Camera.main is the first enabled camera tagged "MainCamera" on an
 * active object, looked up each time.
 */
namespace UnityEngine {
	public enum TransparencySortMode {
		Default = 0,
		Perspective = 1,
		Orthographic = 2
	}

	public class Camera : Behaviour {
		private float m_FieldOfView = 60f;
		private float m_NearClipPlane = 0.3f;
		private float m_FarClipPlane = 1000f;
		private Color m_BackgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
		private RenderTexture m_TargetTexture;
		private TransparencySortMode m_TransparencySortMode = TransparencySortMode.Default;

		public static Camera main {
			get {
				foreach (Camera camera in FindObjectsOfType<Camera>()) {
					if (camera.enabled && camera.gameObject.tag == "MainCamera") {
						return camera;
					}
				}
				return null;
			}
		}

		public float fieldOfView {
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public Color backgroundColor {
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}

		public RenderTexture targetTexture {
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		public TransparencySortMode transparencySortMode {
			get { return m_TransparencySortMode; }
			set { m_TransparencySortMode = value; }
		}

		public Rect pixelRect {
			get {
				return m_TargetTexture != null
					? new Rect(0f, 0f, m_TargetTexture.width, m_TargetTexture.height)
					: new Rect(0f, 0f, Screen.width, Screen.height);
			}
		}

		// Pixels, from the bottom left; z is the distance from the camera along its forward.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 viewport = WorldToViewportPoint(position);
			Rect rect = pixelRect;
			return new Vector3(rect.x + viewport.x * rect.width, rect.y + viewport.y * rect.height, viewport.z);
		}

		// 0..1 across the view, from the bottom left; z is the distance from the camera along its forward.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = ToCamera(position);
			float halfHeight = HalfHeight * local.z;
			float halfWidth = halfHeight * Aspect;
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		// The input's z is the distance from the camera along its forward.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Rect rect = pixelRect;
			float x = (position.x - rect.x) / rect.width * 2f - 1f;
			float y = (position.y - rect.y) / rect.height * 2f - 1f;
			float halfHeight = HalfHeight * position.z;
			var local = new Vector3(x * halfHeight * Aspect, y * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// From the screen point on the near plane, away from the camera; the input's z is ignored.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			return new Ray(origin, origin - transform.position);
		}

		public void Render() {
			gameObject.SendMessageToScripts("OnPreRender", null);
			if (m_TargetTexture != null) {
				m_TargetTexture.Fill(m_BackgroundColor);
			}
			gameObject.SendMessageToScripts("OnPostRender", null);
		}

		// Whether the world box meets the view frustum: false only when all its corners lie outside
		// one of the six planes.
		internal bool Sees(Bounds bounds) {
			Vector3 min = bounds.min, max = bounds.max;
			float halfHeight = HalfHeight, halfWidth = HalfHeight * Aspect;
			var outside = new int[6];
			for (int i = 0; i < 8; i++) {
				Vector3 local = ToCamera(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z));
				if (local.z < m_NearClipPlane) outside[0]++;
				if (local.z > m_FarClipPlane) outside[1]++;
				if (local.x < -halfWidth * local.z) outside[2]++;
				if (local.x > halfWidth * local.z) outside[3]++;
				if (local.y < -halfHeight * local.z) outside[4]++;
				if (local.y > halfHeight * local.z) outside[5]++;
			}
			foreach (int count in outside) {
				if (count == 8) {
					return false;
				}
			}
			return true;
		}

		internal static void ResetStatics() {
			RenderTexture.active = null;
			Renderer.ClearVisible();
		}

		private float HalfHeight {
			get { return Mathf.Tan(0.5f * m_FieldOfView * Mathf.Deg2Rad); }
		}

		private float Aspect {
			get {
				Rect rect = pixelRect;
				return rect.width / rect.height;
			}
		}

		private Vector3 ToCamera(Vector3 position) {
			return Quaternion.Inverse(transform.rotation) * (position - transform.position);
		}
	}
}
