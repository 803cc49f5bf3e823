/*
 * Stand-in for Unity's RenderTexture: a pixel buffer that a camera fills when it renders into it
 * (with its background colour, as nothing is drawn) and Texture2D.ReadPixels reads from while it is
 * the active one. Temporary textures are plain new ones; releasing one lets it go.
 */
namespace UnityEngine {
	public enum RenderTextureFormat {
		ARGB32 = 0
	}

	public enum RenderTextureReadWrite {
		Default = 0,
		Linear = 1,
		sRGB = 2
	}

	public class RenderTexture : Object {
		private int m_Width;
		private int m_Height;
		private Color[] m_Pixels;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) {
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture active { get; set; }

		public int width {
			get { return m_Width; }
		}

		public int height {
			get { return m_Height; }
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) {
			return new RenderTexture(width, height, depthBuffer, format, readWrite);
		}

		public static void ReleaseTemporary(RenderTexture temp) {
		}

		public bool Create() {
			if (m_Pixels == null) {
				m_Pixels = new Color[m_Width * m_Height];
			}
			return true;
		}

		internal void Fill(Color color) {
			Create();
			for (int i = 0; i < m_Pixels.Length; i++) {
				m_Pixels[i] = color;
			}
		}

		// Row by row from the bottom left.
		internal Color GetPixel(int x, int y) {
			Create();
			return m_Pixels[y * m_Width + x];
		}
	}
}
