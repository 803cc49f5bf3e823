/*
 * Minimal touch view exposing its Unity TouchPhase and its 2D position.
 */
using UnityEngine;

namespace PelneTra {
	public interface ITouch {
		TouchPhase Phase { get; }
		Vector2 Position { get; }
	}
}
