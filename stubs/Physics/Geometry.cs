/*
 * Not part of Unity's API: the box arithmetic that the physics and rendering stand-ins share.
 */
namespace UnityEngine {
	internal static class Geometry {
		// The world axis-aligned box around a box given in the transform's local space.
		internal static Bounds WorldBounds(Transform transform, Bounds local) {
			Vector3 min = local.min, max = local.max;
			var bounds = new Bounds(transform.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++) {
				var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				bounds.Encapsulate(transform.TransformPoint(corner));
			}
			return bounds;
		}

		// The point of the box nearest to the given point.
		internal static Vector3 ClosestPoint(Bounds bounds, Vector3 point) {
			Vector3 min = bounds.min, max = bounds.max;
			return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
		}
	}
}
