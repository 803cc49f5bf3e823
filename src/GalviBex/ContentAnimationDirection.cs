/*
 * Content animation direction: None, the default, or one of four sides.
 */
namespace GalviBex {
	public enum ContentAnimationDirection {
		None,
		Right,
		Down,
		Left,
		Up
	}
}
