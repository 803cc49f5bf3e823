/*
 * Supplies a local position offset and a local scale factor through read-only properties.
 */
using UnityEngine;

namespace TalsaVio {
	public interface ITransformEffect {
		Vector3 LocalPositionOffset { get; }
		Vector3 LocalScaleFactor { get; }
	}
}
