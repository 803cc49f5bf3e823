/*
 * Exponential easing: EaseInOut goes from one position to another, nearly still at both ends and
 * fastest halfway, with t the fraction of the way, 0 to 1.
 */
using UnityEngine;

namespace CalterelEasing {
	public static class Exponential {
		public static Vector3 EaseInOut(Vector3 from, Vector3 to, float t) {
			return from + (to - from) * EaseInOut(t);
		}

		private static float EaseInOut(float t) {
			// The ends are exact; the curve itself only approaches 0 and 1.
			if(t <= 0.0f) {
				return 0.0f;
			}
			if(t >= 1.0f) {
				return 1.0f;
			}
			if(t < 0.5f) {
				return 0.5f * Mathf.Pow(2.0f, 10.0f * (2.0f * t - 1.0f));
			}
			return 0.5f * (2.0f - Mathf.Pow(2.0f, -10.0f * (2.0f * t - 1.0f)));
		}
	}
}
