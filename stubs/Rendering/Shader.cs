/*
 * Stand-in for Unity's Shader: a named shader asset, nothing compiled. Find gives the one shader of
 * that name; globalMaximumLOD is unlimited until set.
 */
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		private Shader() {
		}

		public static Shader Find(string name) {
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader)) {
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		internal static void ResetStatics() {
			globalMaximumLOD = int.MaxValue;
			s_Shaders.Clear();
		}
	}
}
