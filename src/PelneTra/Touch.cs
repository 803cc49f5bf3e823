/*
 * One finger on the screen: its phase and its position in screen pixels. The dispatcher keeps the
 * same object from the finger's press to its release, so observers compare touches by reference.
 */
using UnityEngine;

namespace PelneTra {
	public class Touch : ITouch {
		public TouchPhase Phase { get; internal set; }
		public Vector2 Position { get; internal set; }

		public Touch(Vector2 position) {
			this.Phase		= TouchPhase.Began;
			this.Position	= position;
		}
	}
}
