/*
 * Stand-in for Unity's Texture2D: a pixel buffer, row by row from the bottom left. ReadPixels copies
 * a rectangle of the active RenderTexture into it; GetPixel reads it (Apply has no GPU to upload to).
 */
namespace UnityEngine {
	public enum TextureFormat {
		ARGB32 = 5
	}

	public enum FilterMode {
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture2D : Object {
		private int m_Width;
		private Color[] m_Pixels;
		private int m_AnisoLevel = 1;
		private FilterMode m_FilterMode = FilterMode.Bilinear;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			m_Width = width;
			m_Pixels = new Color[width * height];
		}

		public int anisoLevel {
			get { return m_AnisoLevel; }
			set { m_AnisoLevel = value; }
		}

		public FilterMode filterMode {
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}

		public void ReadPixels(Rect source, int destX, int destY) {
			RenderTexture active = RenderTexture.active;
			for (int y = 0; y < (int) source.height; y++) {
				for (int x = 0; x < (int) source.width; x++) {
					m_Pixels[(destY + y) * m_Width + destX + x] = active.GetPixel((int) source.x + x, (int) source.y + y);
				}
			}
		}

		public void Apply() {
		}

		public Color GetPixel(int x, int y) {
			return m_Pixels[y * m_Width + x];
		}
	}
}
