/*
 * Stand-in for Unity's MeshFilter: the mesh its renderer shows. mesh is this filter's own copy of
 * sharedMesh, made on the first read (and again after sharedMesh is set to another mesh); an empty
 * mesh when there is none.
 */
using System;

namespace UnityEngine {
	public class MeshFilter : Component {
		private Mesh m_SharedMesh;
		[NonSerialized] private Mesh m_Instance;

		public Mesh sharedMesh {
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		public Mesh mesh {
			get {
				if (m_SharedMesh == null || !ReferenceEquals(m_SharedMesh, m_Instance)) {
					m_Instance = m_SharedMesh != null ? new Mesh(m_SharedMesh) : new Mesh();
					m_Instance.name = m_SharedMesh != null ? m_SharedMesh.name + " Instance" : "";
					m_SharedMesh = m_Instance;
				}
				return m_SharedMesh;
			}
		}
	}
}
