/*
 * Stand-in for Unity's Renderer and MeshRenderer: nothing is drawn. material is the renderer's own
 * copy of its shared material, made on the first read (and again after sharedMaterial is set).
 * isVisible is true while the renderer is enabled on an active object and its mesh's world box (the
 * MeshFilter's shared mesh; without one, a point at the object's position) meets the main camera's
 * view; the host recomputes it once a frame (UpdateVisibility), sending OnBecameVisible and
 * OnBecameInvisible to the object's scripts when it changes.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		private static List<Renderer> s_Visible = new List<Renderer>();

		private bool m_Enabled = true;
		private Material m_SharedMaterial;
		[NonSerialized] private Material m_Instance;
		[NonSerialized] private bool m_IsVisible;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial {
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}

		public Material material {
			get {
				if (m_SharedMaterial != null && !ReferenceEquals(m_SharedMaterial, m_Instance)) {
					m_Instance = new Material(m_SharedMaterial);
					m_Instance.name = m_SharedMaterial.name + " (Instance)";
					m_SharedMaterial = m_Instance;
				}
				return m_SharedMaterial;
			}
		}

		public bool isVisible {
			get { return m_IsVisible; }
		}

		internal static void UpdateVisibility() {
			Camera camera = Camera.main;
			var visible = new List<Renderer>();
			foreach (Renderer renderer in FindObjectsOfType<Renderer>()) {
				if (renderer.m_Enabled && camera != null && camera.Sees(renderer.WorldBounds())) {
					visible.Add(renderer);
				}
			}
			List<Renderer> previous = s_Visible;
			s_Visible = visible;
			foreach (Renderer renderer in previous) {
				if (!IsNull(renderer) && !visible.Contains(renderer)) {
					renderer.m_IsVisible = false;
					renderer.gameObject.SendMessageToScripts("OnBecameInvisible", null);
				}
			}
			foreach (Renderer renderer in visible) {
				if (!renderer.m_IsVisible && !IsNull(renderer)) {
					renderer.m_IsVisible = true;
					renderer.gameObject.SendMessageToScripts("OnBecameVisible", null);
				}
			}
		}

		internal static void ClearVisible() {
			s_Visible = new List<Renderer>();
		}

		private Bounds WorldBounds() {
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			return mesh != null ? Geometry.WorldBounds(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
		}
	}

	public class MeshRenderer : Renderer {
	}
}
