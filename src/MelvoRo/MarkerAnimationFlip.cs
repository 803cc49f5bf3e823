/*
 * Marker flip: None, the default, Horizontal or Vertical.
 */
namespace MelvoRo {
	public enum MarkerAnimationFlip {
		None,
		Horizontal,
		Vertical
	}
}
