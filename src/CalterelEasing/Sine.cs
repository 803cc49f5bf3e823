/*
 * Sinusoidal easing: EaseInOut goes from one value to another slowly at both ends, with t the
 * fraction of the way, 0 to 1.
 */
using UnityEngine;

namespace CalterelEasing {
	public static class Sine {
		public static float EaseInOut(float from, float to, float t) {
			return from + (to - from) * -0.5f * (Mathf.Cos(Mathf.PI * t) - 1.0f);
		}
	}
}
