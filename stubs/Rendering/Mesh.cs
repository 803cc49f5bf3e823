/*
 * Stand-in for Unity's Mesh: vertex positions and colours, nothing drawn. As in Unity the arrays are
 * copied in and out, colors is empty until set, and bounds is the box around the vertices.
 */
namespace UnityEngine {
	public class Mesh : Object {
		private Vector3[] m_Vertices = new Vector3[0];
		private Color[] m_Colors = new Color[0];

		public Mesh() {
		}

		// A copy of another mesh, as MeshFilter.mesh makes it.
		internal Mesh(Mesh source) {
			m_Vertices = (Vector3[]) source.m_Vertices.Clone();
			m_Colors = (Color[]) source.m_Colors.Clone();
		}

		public Vector3[] vertices {
			get { return (Vector3[]) m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[]) value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[]) m_Colors.Clone(); }
			set { m_Colors = (Color[]) value.Clone(); }
		}

		public int vertexCount {
			get { return m_Vertices.Length; }
		}

		public Bounds bounds {
			get {
				if (m_Vertices.Length == 0) {
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				var bounds = new Bounds(m_Vertices[0], Vector3.zero);
				foreach (Vector3 vertex in m_Vertices) {
					bounds.Encapsulate(vertex);
				}
				return bounds;
			}
		}
	}
}
