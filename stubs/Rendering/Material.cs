/*
 * Stand-in for Unity's Material: a shader and named property values, nothing drawn. A new material
 * copies the other material's shader and values; HasProperty is true for a property once it has a
 * value, and "_Color" (white until set) always, as the shaders here declare it. Colours and vectors
 * share one store, as in Unity.
 */
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		private Shader m_Shader;
		private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) {
			m_Shader = shader;
			m_Vectors["_Color"] = Color.white;
		}

		public Material(Material source) {
			name = source.name;
			m_Shader = source.m_Shader;
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public bool HasProperty(string propertyName) {
			return m_Vectors.ContainsKey(propertyName) || m_TextureOffsets.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName) {
			return GetVector(propertyName);
		}

		public void SetColor(string propertyName, Color color) {
			m_Vectors[propertyName] = color;
		}

		public Vector4 GetVector(string propertyName) {
			Vector4 value;
			return m_Vectors.TryGetValue(propertyName, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector) {
			m_Vectors[propertyName] = vector;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 value;
			return m_TextureOffsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			m_TextureOffsets[propertyName] = offset;
		}
	}
}
